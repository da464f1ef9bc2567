namespace WriteBufferDO
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
