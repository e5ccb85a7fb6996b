namespace DTUTool.Properties
{
    /// <summary>
    /// 强类型资源类，读取 Resources.resx 中的图片
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("DTUTool.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap 启动1 { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("启动1"); } }
        internal static global::System.Drawing.Bitmap 启动2 { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("启动2"); } }
        internal static global::System.Drawing.Bitmap 停止1 { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("停止1"); } }
        internal static global::System.Drawing.Bitmap 停止2 { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("停止2"); } }
        internal static global::System.Drawing.Bitmap 串口 { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("串口"); } }
        internal static global::System.Drawing.Bitmap 设置 { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("设置"); } }
    }
}
