/*
 * Names nine fill styles: none, solid, transparent, and six line hatch patterns.
 */
namespace LORRIRIA
{
    internal enum CSVFillStyle
    {
        None,
        Solid,
        Transparent,
        HorizontalLine,
        VerticalLine,
        UpwardDiagonal,
        DownwardDiagonal,
        Cross,
        DiagonalCross
    }
}
