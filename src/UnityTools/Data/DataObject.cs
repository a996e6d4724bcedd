namespace UnityTools.Data
{
    public class DataObject
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public DataObject()
        {
        }
    }
}
