/*
 * Two parallel switches over Material: one gives the Russian label shown to users, the other a
 * fixed Qcr number for each material. Both throw ArgumentException for any value not declared in
 * the enum, for example (Material)25. A new member therefore needs a case in both switches.
 * UserDefined is the only member whose Qcr comes from the caller.
 */
using System;

namespace FireDistance.BaseClasses
{
    public static class MaterialExtentions
    {
        public static string ToLocalizedString(this Material material)
        {
            switch (material)
            {
                case Material.Wood: return "Древесина (сосна)";
                case Material.Chipboards: return "Древесно-стружечные плиты";
                case Material.FiberBoard: return "Плита древесно-волокнистая";
                case Material.Chipboard: return "Плита древесно-стружечная";
                case Material.GrayCardboard: return "Картон серый";
                case Material.DecorativeLaminate: return "Декоративный бумажно-слоистый пластик";
                case Material.Polystyrene: return "Полистирол";
                case Material.Polypropylene: return "Полипропилен";
                case Material.Nylon: return "Нейлон";
                case Material.Polyethylene: return "Полиэтилен";
                case Material.Polycarbonate: return "Поликарбонат";
                case Material.PVCpanels: return "ПВХ-панели";
                case Material.PVCsheet: return "ПВХ листовой";
                case Material.PolyurethaneFoamPanels: return "Пенополиуретан (панели)";
                case Material.ExpandedPolystyrenePanels: return "Пенополистирол (панели)";
                case Material.Polyester: return "Полиэстер";
                case Material.Viscose: return "Вискоза";
                case Material.Fiberglass: return "Стеклопластик";
                case Material.PolyesterBasedFiberglass: return "Стеклопластик на полиэфирной основе";
                case Material.Glassine: return "Пергамин";
                case Material.RollRoofingBituminous: return "Рулонная кровля (битумная)";
                case Material.Rubber: return "Резина";
                case Material.Metalloplast: return "Металлопласт";
                case Material.PaintsAndVarnishes: return "Лакокрасочные покрытия";
                case Material.HayStraw: return "Сено, солома";
                case Material.BehindWindow: return "Горючие материалы за остекленными оконными проемами";
                case Material.UserDefined:return "Другие материалы";
                default: throw new ArgumentException();
            }
        }

        /// <summary>
        /// userMaterialQcr is ignored unless material is UserDefined. Qcr(Material.Wood, 5) returns
        /// 13.9, while Qcr(Material.UserDefined, 5) returns 5. The caller's value is returned
        /// unchecked, so zero or a negative value passes through.
        /// </summary>
        public static double Qcr(this Material material, double userMaterialQcr)
        {
            switch (material)
            {
                // Several materials share a value: Polystyrene, Polyethylene, Polycarbonate,
                // PVCsheet and BehindWindow all give 15.0, and Glassine and RollRoofingBituminous
                // both give 17.4.
                case Material.Wood: return 13.9;
                case Material.Chipboards: return 8.3;
                case Material.FiberBoard: return 13.0;
                case Material.Chipboard: return 12.0;
                case Material.GrayCardboard: return 10.8;
                case Material.DecorativeLaminate: return 19.0;
                case Material.Polystyrene: return 15.0;
                case Material.Polypropylene: return 13.0;
                case Material.Nylon: return 10.0;
                case Material.Polyethylene: return 15.0;
                case Material.Polycarbonate: return 15.0;
                case Material.PVCpanels: return 17.0;
                case Material.PVCsheet: return 15.0;
                case Material.PolyurethaneFoamPanels: return 13.0;
                case Material.ExpandedPolystyrenePanels: return 10.0;
                case Material.Polyester: return 8.0;
                case Material.Viscose: return 14.0;
                case Material.Fiberglass: return 15.3;
                case Material.PolyesterBasedFiberglass: return 14.0;
                case Material.Glassine: return 17.4;
                case Material.RollRoofingBituminous: return 17.4;
                case Material.Rubber: return 14.8;
                case Material.Metalloplast: return 24.0;
                case Material.PaintsAndVarnishes: return 25.0;
                case Material.HayStraw: return 7.0;
                case Material.BehindWindow: return 15.0;
                case Material.UserDefined: return userMaterialQcr;
                default: throw new ArgumentException();
            }
        }
    }
}
