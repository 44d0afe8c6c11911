/*
 * Declares the style flags and the block, text, table-cell, cell-type and row-alignment kinds used
 * to describe report items, as plain enumerations with no logic.
 */
using System;
using System.Windows.Forms;



namespace NorviTro
{
    /// <summary>
    /// Each style is a distinct power of two, so styles combine with bitwise OR and are tested with
    /// a mask or HasFlag; none (0) means no style.
    /// </summary>
    [Flags]
    public enum HReportStyles
    {
        none = 0,
        text_b = 2,
        text_i = 4,
        text_highlight = 8,
        text_error = 16,
        text_small = 32,
        text_smaller = 64,
        text_large = 128,
        text_larger = 256,
        block_highlight = 512,
        cell_right = 1024,
        cell_center = 2048,
        cell_nowrap = 4096,
        cell_money = 8192,
        row1 = 16384,
        row2 = 32768,
        rowz = 65536,
        cell_label = 131072,
        cell_value = 262144,
        cell_multi_value = 524288
    }

    public enum HReportBlockTypes
    {
        div,
        h1,
        h2,
        h3,
        p,
        pre,
        ul,
        ol,
        li
    }

    public enum HReportTextTypes
    {
        none,
        span,
        li,
        raw
    }

    public enum HReportTableCellTypes
    {
        td,
        th
    }

    public enum HReportTableRowVAlign
    {
        predef,
        top,
        middle,
        bottom,
        baseline
    }
}
