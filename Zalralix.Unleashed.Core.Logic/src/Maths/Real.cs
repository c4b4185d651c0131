namespace Zalralix.Maths
{
    /// <summary>
    /// A real number of the engine's precision; converts to and from float freely.
    /// </summary>
    public struct Real
    {
        private readonly float value;

        public Real(float value)
        {
            this.value = value;
        }

        public static implicit operator Real(float value) { return new Real(value); }
        public static implicit operator float(Real real) { return real.value; }

        public override string ToString() { return value.ToString(); }
    }
}
