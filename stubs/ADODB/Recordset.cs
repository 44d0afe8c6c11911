// Stand-in for ADO's interop assembly (ADODB): an in-memory recordset with only the members that
// NorviTro.CopyRecordset calls. It keeps fields and rows as a disconnected client-side recordset
// would; there is no provider, connection or persistence behind it.
using System;
using System.Collections.Generic;

namespace ADODB
{
    public enum CursorLocationEnum { adUseNone = 1, adUseServer = 2, adUseClient = 3 }
    public enum CursorTypeEnum { adOpenUnspecified = -1, adOpenForwardOnly = 0, adOpenKeyset = 1, adOpenDynamic = 2, adOpenStatic = 3 }
    public enum LockTypeEnum { adLockUnspecified = -1, adLockReadOnly = 1, adLockPessimistic = 2, adLockOptimistic = 3, adLockBatchOptimistic = 4 }
    public enum FieldAttributeEnum { adFldUnspecified = -1, adFldIsNullable = 0x20 }

    public enum DataTypeEnum
    {
        adTinyInt = 16, adSmallInt = 2, adInteger = 3, adBigInt = 20, adUnsignedTinyInt = 17,
        adUnsignedSmallInt = 18, adUnsignedInt = 19, adUnsignedBigInt = 21, adSingle = 4, adDouble = 5,
        adCurrency = 6, adDecimal = 14, adBoolean = 11, adDate = 7, adChar = 129, adLongVarChar = 201
    }

    public class Recordset
    {
        private readonly Fields fields;
        private readonly List<object[]> rows = new List<object[]>();
        private bool open;

        public Recordset()
        {
            fields = new Fields(this);
        }

        public CursorLocationEnum CursorLocation { get; set; }
        public Fields Fields { get { return fields; } }
        public int RecordCount { get { return rows.Count; } }
        internal object[] CurrentRow { get; private set; }
        internal bool IsOpen { get { return open; } }

        /// <summary>
        /// Open ignores all five of its arguments and only marks the recordset open, unlike ADO's
        /// Open, which uses Source and ActiveConnection to fetch rows.
        /// </summary>
        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            if (open)
                throw new InvalidOperationException("Operation is not allowed when the object is open.");
            open = true;
        }

        /// <summary>Starts a new row, with every field empty, and makes it the current one.</summary>
        public void AddNew(object FieldList, object Values)
        {
            if (!open)
                throw new InvalidOperationException("Operation is not allowed when the object is closed.");
            // FieldList and Values are ignored, so the new row stays all DBNull, unlike ADO's
            // AddNew, which assigns the given values.
            CurrentRow = new object[fields.Count];
            for (int i = 0; i < CurrentRow.Length; i++)
                CurrentRow[i] = DBNull.Value;
            rows.Add(CurrentRow);
        }
    }

    public class Fields
    {
        private readonly Recordset owner;
        private readonly List<Field> list = new List<Field>();

        internal Fields(Recordset owner)
        {
            this.owner = owner;
        }

        public int Count { get { return list.Count; } }
        public Field this[object Index]
        {
            get
            {
                // A name that matches no field gives null in this stub, unlike ADO, which raises
                // an error that the item cannot be found in the collection.
                if (Index is string)
                    return list.Find(f => string.Equals(f.Name, (string)Index, StringComparison.OrdinalIgnoreCase));
                return list[Convert.ToInt32(Index)];
            }
        }

        public void Append(string Name, DataTypeEnum Type, int DefinedSize, FieldAttributeEnum Attrib, object FieldValue)
        {
            if (owner.IsOpen)
                throw new InvalidOperationException("Fields cannot be appended to an open recordset.");
            list.Add(new Field(owner, list.Count, Name, Type, DefinedSize, Attrib));
        }
    }

    public class Field
    {
        private readonly Recordset owner;
        private readonly int ordinal;

        internal Field(Recordset owner, int ordinal, string name, DataTypeEnum type, int definedSize, FieldAttributeEnum attributes)
        {
            this.owner = owner;
            this.ordinal = ordinal;
            Name = name;
            Type = type;
            DefinedSize = definedSize;
            Attributes = attributes;
        }

        public string Name { get; private set; }
        public DataTypeEnum Type { get; private set; }
        public int DefinedSize { get; private set; }
        public FieldAttributeEnum Attributes { get; private set; }
        public byte Precision { get; set; }
        public byte NumericScale { get; set; }

        /// <summary>The field's value in the current row.</summary>
        public object Value
        {
            get { return CurrentRow()[ordinal]; }
            set
            {
                if ((value == null || value is DBNull) && Attributes != FieldAttributeEnum.adFldIsNullable)
                    throw new InvalidOperationException(string.Format("Field {0} does not accept nulls.", Name));
                CurrentRow()[ordinal] = value ?? DBNull.Value;
            }
        }

        private object[] CurrentRow()
        {
            if (owner.CurrentRow == null)
                throw new InvalidOperationException("Either BOF or EOF is True, or the current record has been deleted.");
            return owner.CurrentRow;
        }
    }
}
