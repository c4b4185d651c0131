namespace Zalralix.FrontEnd
{
    /// <summary>
    /// The front end's images, read from Frontend2_res.resx (blank placeholders).
    /// </summary>
    internal class Frontend2_res
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("Zalralix.FrontEnd.Frontend2_res", typeof(Frontend2_res).Assembly);
                return resourceMan;
            }
        }

        private static System.Drawing.Bitmap Get(string name)
        {
            return (System.Drawing.Bitmap)ResourceManager.GetObject(name);
        }

        internal static System.Drawing.Bitmap SignUpForFreeModules { get { return Get("SignUpForFreeModules"); } }
        internal static System.Drawing.Bitmap Zalralix_Play_Button { get { return Get("Zalralix_Play_Button"); } }
        internal static System.Drawing.Bitmap button_edge { get { return Get("button_edge"); } }
        internal static System.Drawing.Bitmap button_edge_forward { get { return Get("button_edge_forward"); } }
        internal static System.Drawing.Bitmap button_edge_next { get { return Get("button_edge_next"); } }
        internal static System.Drawing.Bitmap horizontal_split { get { return Get("horizontal_split"); } }
        internal static System.Drawing.Bitmap load_logo { get { return Get("load_logo"); } }
        internal static System.Drawing.Bitmap log_out_button { get { return Get("log_out_button"); } }
        internal static System.Drawing.Bitmap log_out_button_hover { get { return Get("log_out_button_hover"); } }
        internal static System.Drawing.Bitmap log_out_button_press { get { return Get("log_out_button_press"); } }
        internal static System.Drawing.Bitmap logo_mask { get { return Get("logo_mask"); } }
        internal static System.Drawing.Bitmap logo_mask2 { get { return Get("logo_mask2"); } }
        internal static System.Drawing.Bitmap new_module { get { return Get("new_module"); } }
        internal static System.Drawing.Bitmap refresh { get { return Get("refresh"); } }
        internal static System.Drawing.Bitmap refresh_working0 { get { return Get("refresh_working0"); } }
        internal static System.Drawing.Bitmap refresh_working1 { get { return Get("refresh_working1"); } }
        internal static System.Drawing.Bitmap refresh_working2 { get { return Get("refresh_working2"); } }
        internal static System.Drawing.Bitmap refresh_working3 { get { return Get("refresh_working3"); } }
        internal static System.Drawing.Bitmap refresh_working4 { get { return Get("refresh_working4"); } }
        internal static System.Drawing.Bitmap refresh_working5 { get { return Get("refresh_working5"); } }
        internal static System.Drawing.Bitmap scroll_bg { get { return Get("scroll_bg"); } }
        internal static System.Drawing.Bitmap scroll_bg_btm { get { return Get("scroll_bg_btm"); } }
        internal static System.Drawing.Bitmap scroll_bg_top { get { return Get("scroll_bg_top"); } }
        internal static System.Drawing.Bitmap scroll_thumb_bg { get { return Get("scroll_thumb_bg"); } }
        internal static System.Drawing.Bitmap scroll_thumb_bg_h { get { return Get("scroll_thumb_bg_h"); } }
        internal static System.Drawing.Bitmap scroll_thumb_btm { get { return Get("scroll_thumb_btm"); } }
        internal static System.Drawing.Bitmap scroll_thumb_btm_h { get { return Get("scroll_thumb_btm_h"); } }
        internal static System.Drawing.Bitmap scroll_thumb_grip { get { return Get("scroll_thumb_grip"); } }
        internal static System.Drawing.Bitmap scroll_thumb_top { get { return Get("scroll_thumb_top"); } }
        internal static System.Drawing.Bitmap scroll_thumb_top_h { get { return Get("scroll_thumb_top_h"); } }
    }
}
