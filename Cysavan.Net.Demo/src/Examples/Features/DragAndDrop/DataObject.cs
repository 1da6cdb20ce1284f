namespace Cysavan.Net.Demo.Examples.Features.DragAndDrop
{
    /// <summary>
    /// One row of the drag and drop demo: a name and two int values.
    /// </summary>
    public class DataObject
    {
        private readonly string _value1;
        private readonly int _value2;
        private readonly int _value3;

        public DataObject(string value1, int value2, int value3)
        {
            _value1 = value1;
            _value2 = value2;
            _value3 = value3;
        }

        public string Value1
        {
            get { return _value1; }
        }

        public int Value2
        {
            get { return _value2; }
        }

        public int Value3
        {
            get { return _value3; }
        }
    }
}
