// Stand-in : remplace SpreadsheetGear 2012 (bibliothèque commerciale introuvable) au-dessus de ClosedXML 0.105.1.
// Ce fichier déclare les interfaces et énumérations de SpreadsheetGear que le programme appelle.
using System;
using System.Collections;

namespace SpreadsheetGear
{
    #region Enumérations

    /// <summary>
    /// OpenXMLWorkbook is the only format here, whereas SpreadsheetGear's FileFormat also has
    /// Excel8, CSV and others; SaveAs and SaveToMemory write .xlsx whatever value they get.
    /// </summary>
    public enum FileFormat { OpenXMLWorkbook }
    public enum PasteType { All, Formats }
    /// <summary>
    /// None is the only operation here, whereas SpreadsheetGear also offers Add, Subtract, Multiply
    /// and Divide for paste special.
    /// </summary>
    public enum PasteOperation { None }
    public enum SheetVisibility { Visible, Hidden, VeryHidden }
    public enum NumberFormatType { General, Number, Currency, Date, DateTime, Time, Percent, Fraction, Scientific, Text }
    public enum ValueType { Empty, Number, Text, Logical, Error }
    public enum ValidationType { InputOnly, WholeNumber, Decimal, List, Date, Time, TextLength, Custom }

    #endregion

    #region Interfaces

    public interface IWorkbookSet : IDisposable
    {
        IWorkbooks Workbooks { get; }
        bool HasLock { get; }
        void GetLock();
        void ReleaseLock();
    }

    public interface IWorkbooks
    {
        IWorkbook this[int index] { get; }
        IWorkbook this[string name] { get; }
        IWorkbook Open(string filename);
        IWorkbook OpenFromMemory(byte[] buffer);
    }

    public interface IWorkbook
    {
        IWorkbookSet WorkbookSet { get; }
        ISheets Sheets { get; }
        IWorksheets Worksheets { get; }
        ISheet ActiveSheet { get; }
        bool ProtectStructure { get; set; }
        void SaveAs(string filename, FileFormat fileFormat);
        byte[] SaveToMemory(FileFormat fileFormat);
        void Close();
    }

    /// <summary>Toutes les feuilles sont des feuilles de calcul : l'indexeur rend directement un IWorksheet.</summary>
    public interface ISheets : IEnumerable
    {
        IWorksheet this[string name] { get; }
    }

    public interface IWorksheets : IEnumerable
    {
        IWorksheet this[string name] { get; }
    }

    public interface ISheet
    {
        string Name { get; }
        SheetVisibility Visible { get; }
        IWorkbook Workbook { get; }
        void Select();
        void Delete();
    }

    public interface IWorksheet : ISheet
    {
        IRange Cells { get; }
        IRange Range { get; }
        IWorksheetWindowInfo WindowInfo { get; }
        bool AutoFilterMode { get; set; }
        bool ProtectContents { get; }
        void Protect(string password);
        void Unprotect(string password);
    }

    public interface IWorksheetWindowInfo
    {
        bool FreezePanes { get; set; }
        int ScrollRow { get; set; }
        int ScrollColumn { get; set; }
        int SplitColumns { get; set; }
        int SplitRows { get; set; }
        int Zoom { get; set; }
    }

    /// <summary>Plage de cellules, indices à base 0 ; l'énumération rend les cellules ligne par ligne.</summary>
    public interface IRange : IEnumerable
    {
        IRange this[int row, int column] { get; }
        IRange this[int row1, int column1, int row2, int column2] { get; }
        IRange this[string address] { get; }
        IRange Cells { get; }
        IRange EntireRow { get; }
        IRange EntireColumn { get; }
        IRange MergeArea { get; }
        IWorksheet Worksheet { get; }
        IWorkbookSet WorkbookSet { get; }
        object Value { get; set; }
        string Text { get; }
        string Formula { get; set; }
        string FormulaR1C1 { get; set; }
        string Entry { get; }
        string Address { get; }
        int Row { get; }
        int Column { get; }
        int RowCount { get; }
        bool Locked { get; set; }
        bool Hidden { get; set; }
        bool MergeCells { get; }
        string NumberFormat { set; }
        NumberFormatType NumberFormatType { get; }
        ValueType ValueType { get; }
        bool HasValidation { get; }
        IValidation Validation { get; }
        IInterior Interior { get; }
        void ClearContents();
        void Select();
        void Copy(IRange destination, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose);
    }

    public interface IValidation
    {
        ValidationType Type { get; }
        bool Value { get; }
        string ErrorMessage { get; }
        string Formula1 { get; }
        void Delete();
    }

    public interface IInterior
    {
        int ColorIndex { get; }
    }

    #endregion
}

// Espaces de noms cités par des « using » du programme (ClasseurBaseSrv) : rien n'y est appelé.
namespace SpreadsheetGear.Data { public static class EspaceReserve { } }
namespace SpreadsheetGear.Charting { public static class EspaceReserve { } }
namespace SpreadsheetGear.Drawing { public static class EspaceReserve { } }
namespace SpreadsheetGear.Shapes { public static class EspaceReserve { } }
