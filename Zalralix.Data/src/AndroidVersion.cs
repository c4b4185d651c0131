namespace Zalralix.Data
{
    /// <summary>
    /// The Android API levels a product's paddles are made for; bit 0 of the product type picks one.
    /// </summary>
    public static class AndroidVersion
    {
        public const int FROYO = 8;
        public const int ICE_CREAM_SANDWICH = 14;
    }
}
