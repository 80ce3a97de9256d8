/*
 * Replaces the rows of a target table with a slice of rows from a source table, copying values by
 * matching column name.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace eShop.ItemDB.ExportTool
{
    public static class DataTableExtensions
    {
        /// <summary>
        /// A null or empty source returns before target is touched. Otherwise target's rows are
        /// cleared and its time_stamp, source_branchno and upload_date columns are removed for
        /// good. An endIndex of zero or less, or one past the last row, means the last row: with
        /// ten source rows, (3, 0) copies rows 3 to 9 and (3, 5) copies rows 3, 4 and 5. Target
        /// columns missing from the source keep their defaults.
        /// </summary>
        public static void CopyToDataTable(this DataTable source, DataTable target, int beginIndex = 0, int endIndex = 0)
        {
            if (source == null || target == null || source.Rows.Count == 0)
            {
                return;
            }
            target.Rows.Clear();
            if (target.Columns.Contains("time_stamp"))
            {
                target.Columns.Remove("time_stamp");
            }
            if (target.Columns.Contains("source_branchno"))
            {
                target.Columns.Remove("source_branchno");
            }
            if (target.Columns.Contains("upload_date"))
            {
                target.Columns.Remove("upload_date");
            }
            if (beginIndex < 0)
                beginIndex = 0;
            if (endIndex <= 0 || endIndex >= source.Rows.Count)
                endIndex = source.Rows.Count - 1;
            for (var i = beginIndex; i < source.Rows.Count; i++)
            {
                if (i > endIndex)
                    break;
                var row = source.Rows[i];
                var newRow = target.NewRow();
                foreach (DataColumn col in target.Columns)
                {
                    if (source.Columns.Contains(col.ColumnName))
                    {
                        newRow[col.ColumnName] = row[col.ColumnName];
                    }
                }
                target.Rows.Add(newRow);
            }
        }
    }
}
