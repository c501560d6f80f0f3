// Stand-in for Visio's object model: the enumerations that the Visio add-in and the report
// writers name, with this stand-in's own values. Paper sizes are stored as numbers by the report
// options (see VisioHelper); only the unknown size has a name here.
namespace Microsoft.Office.Interop.Visio
{
    public enum VisPaperSizes
    {
        visPaperSizeUnknown = 0
    }

    public enum VisSectionIndices : short
    {
        visSectionObject = 0,
        visSectionProp = 1,
        visSectionControls = 2
    }

    // Row 1 of the object section holds the pin: callers also name it by number.
    public enum VisRowIndices : short
    {
        visRowXFormOut = 1,
        visRowXForm1D = 2,
        visRowAlign = 3,
        visRowLine = 4,
        visRowPageLayout = 5,
        visRowPageProps = 6,
        visRowPrintProperties = 7
    }

    // Each value stands for one cell, whatever the row (see Cell.NameOf).
    public enum VisCellIndices : short
    {
        visXFormPinX = 0,
        visXFormPinY = 1,
        vis1DBeginX = 2,
        vis1DEndX = 3,
        visAlignCenter = 4,
        visLineColor = 5,
        visPLOPlaceStyle = 6,
        visPLORouteStyle = 7,
        visPLOEnableGrid = 8,
        visPLOAvenueSizeX = 9,
        visPLOAvenueSizeY = 10,
        visPSWidth = 11,
        visPSHeight = 12,
        visPrintPropertiesPageOrientation = 13,
        visCustPropsValue = 14,
        visCustPropsLabel = 15,
        visCtlX = 16,
        visCtlY = 17,
        visCharacterSize = 18,
        visCharacterStyle = 19
    }

    public enum VisRowTags : short
    {
        visTagDefault = 0
    }

    public enum VisSetFormulaFlags : short
    {
        visSetUniversalSyntax = 0
    }

    public enum VisUnitCodes
    {
        visMillimeters = 0
    }

    public enum VisDefaultColors
    {
        visBlack = 0,
        visRed = 1,
        visGreen = 2,
        visCyan = 3,
        visDarkRed = 4,
        visDarkGreen = 5,
        visDarkBlue = 6,
        visDarkYellow = 7,
        visPurple = 8,
        visDarkCyan = 9,
        visGray40 = 10
    }

    public enum VisLayoutPlaceStyle
    {
        visLOPlaceLeftToRight = 0,
        visLOPlaceRadial = 1,
        visLOPlaceCircular = 2,
        visLOPlaceCompactDownRight = 3
    }

    public enum VisLayoutRouteStyle
    {
        visLORouteOrgChartNS = 0,
        visLORouteCenterToCenter = 1
    }

    public enum VisOpenSaveArgs : short
    {
        visOpenDocked = 0
    }

    public enum VisSelectionTypes
    {
        visSelTypeAll = 0,
        visSelTypeEmpty = 1
    }

    public enum VisSelectMode
    {
        visSelModeSkipSuper = 0,
        visSelModeSkipSub = 1,
        visSelModeOnlySuper = 2
    }

    public enum VisSelectArgs : short
    {
        visSelect = 0
    }

    public enum VisWindowArrange
    {
        visArrangeTileVertical = 0
    }
}
