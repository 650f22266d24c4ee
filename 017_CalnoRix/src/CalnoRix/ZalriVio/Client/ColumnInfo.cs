/*
 * A plain holder for a column's name, width and index. The fields keep their defaults (null name,
 * zero width and index) until set.
 */
using System;
namespace CalnoRix.ZalriVio.Client
{
    public class ColumnInfo
    {
        private string _Name;
        private int _Width;
        private int _Index;

        public ColumnInfo()
        { }

        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }
        public int Width
        {
            get { return this._Width; }
            set { this._Width = value; }
        }
        public int Index
        {
            get { return this._Index; }
            set { this._Index = value; }
        }
    }
}
