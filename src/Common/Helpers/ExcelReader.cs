using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Http;
using TorroRex.Common.Exceptions;

namespace TorroRex.Common.Helpers
{
    public static class ExcelReader
    {
        /// <summary>
        /// The rows of an xlsx sheet (the first, or the one named), each read into a T by the header
        /// names of the first row; a file or value that can't be read is refused with Upload.InvalidFileFormat.
        /// </summary>
        public static List<T> Read<T>(IFormFile file, string sheetName = null) where T : new()
        {
            try
            {
                using var workbook = new XLWorkbook(file.OpenReadStream());
                var sheet = sheetName == null ? workbook.Worksheet(1) : workbook.Worksheet(sheetName);
                var columns = sheet.Row(1).CellsUsed()
                    .Select(c => (Property: typeof(T).GetProperty(c.GetString().Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase), Column: c.Address.ColumnNumber))
                    .Where(c => c.Property != null).ToList();
                return sheet.RowsUsed().Skip(1).Select(row =>
                {
                    var item = new T();
                    foreach (var (property, column) in columns.Where(c => !row.Cell(c.Column).IsEmpty()))
                    {
                        var value = row.Cell(column).Value;
                        property.SetValue(item, value.IsDateTime ? value.GetDateTime()
                            : Convert.ChangeType(value.ToString(CultureInfo.InvariantCulture), Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType, CultureInfo.InvariantCulture));
                    }
                    return item;
                }).ToList();
            }
            catch (Exception e) when (e is not KSAException)
            {
                throw new KSAException(KSAExceptionCode.Upload.InvalidFileFormat);
            }
        }
    }

    public static class ExcelWriter
    {
        /// <summary>An xlsx workbook of the rows on one sheet, one column per property.</summary>
        public static byte[] Write<T>(IEnumerable<T> rows, string sheetName)
        {
            using var workbook = new XLWorkbook();
            workbook.Worksheets.Add(sheetName).Cell(1, 1).InsertTable(rows);
            using var stream = new System.IO.MemoryStream();
            workbook.SaveAs(stream);
            return stream.ToArray();
        }
    }
}
