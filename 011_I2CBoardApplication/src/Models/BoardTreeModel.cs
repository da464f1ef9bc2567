namespace I2CBoardApplication.Models
{
    public class BoardTreeModel
    {
        public BoardTreeModel()
        {
        }
    }
}
