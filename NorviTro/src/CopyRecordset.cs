/*
 * Moves tabular data between ADO recordsets and ADO.NET tables. The two reading methods let
 * OleDbDataAdapter.Fill copy a recordset's rows into a new DataTable or DataSet, creating columns
 * from the recordset's fields. They then release the recordset COM object, so the recordset
 * belongs to the method once passed in. ConvertToRecordset goes the other way. It builds a
 * client-side recordset whose fields mirror the table's columns, with TranslateType picking each
 * ADO field type, and then adds one recordset row per table row.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Runtime.InteropServices;
using Ado = ADODB;

namespace NorviTro
{
    public static class CopyRecordset
    {
        /// <summary>
        /// Converte um Recordset numa DataTable
        /// </summary>
        /// <param name="rs"></param>
        /// <returns></returns>
        public static DataTable ToDataTable(Ado.Recordset rs, string tableName)
        {
            DataTable table = new DataTable(tableName);
            OleDbDataAdapter da = new OleDbDataAdapter();
            // Add makes Fill create the columns from the recordset's fields, since the new table
            // starts with no schema.
            da.MissingSchemaAction = MissingSchemaAction.Add;
            da.Fill(table, rs);

            // The recordset is released here, so a caller must not use the object it passed in
            // after this returns.
            Marshal.ReleaseComObject(rs);
            rs = null;
            
            return table;
        }

        /// <summary>
        /// Converte um Recordset numa DataSet
        /// </summary>
        /// <param name="rs"></param>
        /// <returns></returns>
        public static DataSet ToDataSet(Ado.Recordset rs, string tableName)
        {
            DataSet ds = new DataSet();
            OleDbDataAdapter da = new OleDbDataAdapter();
            da.MissingSchemaAction = MissingSchemaAction.Add;
            // The filled table is named tableName inside the new DataSet.
            da.Fill(ds, rs, tableName);

            Marshal.ReleaseComObject(rs);
            rs = null;
            
            return ds;
        }

        /// <summary>
        /// Converte uma DataTable para um Recordset
        /// </summary>
        /// <param name="inTable">DataTable a converter</param>
        /// <returns>Um Recordset contendo os dados da DataTable inTable</returns>
        public static Ado.Recordset ConvertToRecordset(DataTable inTable)
        {
            Ado.Recordset result = new Ado.Recordset();
            // A client cursor lets the recordset be opened with no connection, holding its rows in
            // memory.
            result.CursorLocation = Ado.CursorLocationEnum.adUseClient;

            Ado.Fields resultFields = result.Fields;
            DataColumnCollection inColumns = inTable.Columns;

            int i = 0;
            Ado.DataTypeEnum type;
            foreach (DataColumn inColumn in inColumns)
            {
                type = TranslateType(inColumn.DataType);
                // Fields are appended in column order, so resultFields[i] matches inColumns[i]
                // here and in the row loop below; AllowDBNull decides whether the field is
                // nullable.
                resultFields.Append(inColumn.ColumnName, type, inColumn.MaxLength,
                    inColumn.AllowDBNull ? Ado.FieldAttributeEnum.adFldIsNullable : Ado.FieldAttributeEnum.adFldUnspecified,
                    null);
                if (type == Ado.DataTypeEnum.adDecimal)
                {
                    // Every decimal column gets 18 digits with 7 after the point, so 12345.6789
                    // fits, but a value with more than 11 digits before the point does not.
                    resultFields[i].Precision = 18;
                    resultFields[i].NumericScale = 7;
                }
                i++;
            }

            // With no source or connection the recordset opens on the appended fields alone; the
            // optimistic lock type makes it updatable so rows can be added.
            result.Open(System.Reflection.Missing.Value, System.Reflection.Missing.Value, Ado.CursorTypeEnum.adOpenStatic, 
                Ado.LockTypeEnum.adLockOptimistic, 0);

            foreach (DataRow dataRow in inTable.Rows)
            {
                // Each AddNew starts a new row, which then takes its values by column position.
                result.AddNew(Missing.Value, Missing.Value);
                for (i = 0; i < inColumns.Count; i++)
                {
                    resultFields[i].Value = dataRow[i];
                }
            }

            return result;
        }

        private static Ado.DataTypeEnum TranslateType(Type columnType)
        {
            // Matches on the full type name, e.g. typeof(int) gives "System.Int32" and so
            // adInteger.
            switch (columnType.UnderlyingSystemType.ToString())
            {
                case "System.Boolean":
                    return Ado.DataTypeEnum.adBoolean;

                case "System.Byte":
                    return Ado.DataTypeEnum.adUnsignedTinyInt;

                case "System.Char":
                    return Ado.DataTypeEnum.adChar;

                case "System.DateTime":
                    return Ado.DataTypeEnum.adDate;

                case "System.Decimal":
                    return Ado.DataTypeEnum.adDecimal;

                case "System.Double":
                    return Ado.DataTypeEnum.adDouble;

                case "System.Single":
                    return Ado.DataTypeEnum.adSingle;

                case "System.Int16":
                    return Ado.DataTypeEnum.adSmallInt;

                case "System.Int32":
                    return Ado.DataTypeEnum.adInteger;

                case "System.Int64":
                    return Ado.DataTypeEnum.adBigInt;

                case "System.SByte":
                    return Ado.DataTypeEnum.adTinyInt;

                case "System.UInt16":
                    return Ado.DataTypeEnum.adUnsignedSmallInt;

                case "System.UInt32":
                    return Ado.DataTypeEnum.adUnsignedInt;

                case "System.UInt64":
                    return Ado.DataTypeEnum.adUnsignedBigInt;

                // String and every type not listed, such as Guid or byte[], map to adLongVarChar.
                case "System.String":
                default:
                    return Ado.DataTypeEnum.adLongVarChar;
            }
        }
    }
}
