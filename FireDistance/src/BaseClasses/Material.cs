/*
 * Materials selectable for a wall. BehindWindow is pinned at 1000, so UserDefined is 1001, and
 * both sit apart from the listed materials numbered 0 to 24.
 */
namespace FireDistance.BaseClasses
{
    public enum Material
    {
        Wood,
        Chipboards, 
        FiberBoard,
        Chipboard,
        GrayCardboard,
        DecorativeLaminate,
        Polystyrene,
        Polypropylene,
        Nylon,
        Polyethylene,
        Polycarbonate,
        PVCpanels,
        PVCsheet,
        PolyurethaneFoamPanels,
        ExpandedPolystyrenePanels,
        Polyester,
        Viscose,
        Fiberglass,
        PolyesterBasedFiberglass,
        Glassine,
        RollRoofingBituminous,
        Rubber,
        Metalloplast,
        PaintsAndVarnishes,
        HayStraw,
        BehindWindow = 1000,
        UserDefined
    }
}
