/*
 * Models one building facade as the object of a fire-spread calculation between it and its
 * Neighbour children. It registers the user-editable properties and keeps their visibility and
 * allowed values consistent with fire resistance, construction class and window inputs. Whenever a
 * result-affecting property of this building or any nested neighbour changes, it clears all
 * computed values and asks views to redraw. Reset must come before Calculate. Calculate derives
 * flame geometry, heat flux against distance and the minimum distance in both directions for each
 * neighbour, writing a LaTeX report with charts and storing the distances that IsInDanger,
 * IsDanger and ImageName later read.
 */
using FireDistance.BaseClasses;
using LaTeX;
using Nevron.Chart;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using telrara.Buses;
using telrara.Common;
using telrara.Info;
using telrara.LaTeX;
using telrara.Objects;
using telrara.Properties;

namespace FireDistance.Objects
{
    /// <summary>
    /// Neighbour derives from this class: Calculate calls protected members such as CalcMinQcr and
    /// GetRmin on Neighbour instances, which C# only allows for Building or its subclasses. One
    /// top-level building and its Neighbour children therefore share the same fields, properties
    /// and formulas.
    /// </summary>
    public class Building : CObject, IBuilding, IImagedObject, IReportingObject
    {
        #region Поля
        protected bool _IsHaveWallsG2G4 = false;
        /// <summary>
        /// Each result value below is paired with a CDoubleProperty wrapper. The wrappers are not
        /// passed to addProperty, so they are not editable fields. Calculate hands them to
        /// CCommonFunctions.StrF to format the stored number with its unit for the report.
        /// </summary>
        protected CDoubleProperty FlameWidth;
        protected double _FlameWidth;
        protected CDoubleProperty FlameHeight;
        protected double _FlameHeight;
        protected CDoubleProperty w;
        protected double _w;
        protected CDoubleProperty h;
        protected double _h;
        protected CDoubleProperty minQcr;
        protected double _minQcr;
        protected CDoubleProperty qCorrect;
        protected double _qCorrect;
        #endregion

        #region Конструирование и инициализация
        /// <summary>
        /// Only the six result wrappers are built here. They get units and formats, and are bound
        /// by name to their backing fields so they read the values Calculate stores. All
        /// user-editable properties are added later in initialize.
        /// </summary>
        public Building()
        {
            FlameWidth = new CDoubleProperty(nameof(FlameWidth), this, nameof(_FlameWidth)) { Format = "{0:0.##}" };
            FlameWidth.MeasureUnit = Resources.muMeter;
            FlameHeight = new CDoubleProperty(nameof(FlameHeight), this, nameof(_FlameHeight)) { Format = "{0:0.##}" };
            FlameHeight.MeasureUnit = Resources.muMeter;
            w = new CDoubleProperty(nameof(w), this, nameof(_w)) { Format = "{0:0.###}" };
            w.MeasureUnit = Resources.muMeter;
            h = new CDoubleProperty(nameof(h), this, nameof(_h)) { Format = "{0:0.###}" };
            h.MeasureUnit = Resources.muMeter;
            minQcr = new CDoubleProperty(nameof(minQcr), this, nameof(_minQcr)) { Format = "{0:0.###}" };
            minQcr.MeasureUnit = Resources.mukVattPerM2;
            qCorrect = new CDoubleProperty(nameof(qCorrect), this, nameof(_qCorrect)) { Format = "{0:0.###}" };
            qCorrect.MeasureUnit = Resources.mukVattPerM2;
        }

        /// <summary>
        /// Calls base.initialize first, then adds the editable properties with their categories,
        /// formats, units and limits. Properties marked isAffectsTheResult make OnPropertyChanged
        /// clear the results when they change. The order matters: UpdatePropertiesCondition looks
        /// properties up by name, so it can run only after every addProperty call has finished.
        /// </summary>
        public override void initialize()
        {
            base.initialize();

            // Neighbour children are refreshed when this building is renamed, because they need to
            // update their own property conditions.
            getProperty("Name").OnChangedByUser = _ => getChildsCast<INeighbour>().ForEach(ch => ch.UpdatePropertiesCondition());

            addProperty(new CStringProperty(nameof(Description), this, nameof(_Description))
            {
                DisplayName = Resources.Description,
                Category = "00_Identification",
                TextWrapping = TextWrapping.NoWrap,
                MinWidthEditField = 200,
                AcceptsReturn = true,
            });

            addProperty(new CComboBoxProperty(nameof(FireResistance), this, nameof(_FireResistance))
            {
                Category = "00_Identification",
                DisplayName = "Степень огнестойкости",
                WidthEditField = 75,
                Items =
                {
                    { FireResistanceExtentions.ToLocalizedString(FireResistance.I),   (int)FireResistance.I   },
                    { FireResistanceExtentions.ToLocalizedString(FireResistance.II),  (int)FireResistance.II  },
                    { FireResistanceExtentions.ToLocalizedString(FireResistance.III), (int)FireResistance.III },
                    { FireResistanceExtentions.ToLocalizedString(FireResistance.IV),  (int)FireResistance.IV  },
                    { FireResistanceExtentions.ToLocalizedString(FireResistance.V),   (int)FireResistance.V   },
                },
                isAffectsTheResult = true,
                OnChangedByUser = _ =>
                {
                    // Before the combo list is rebuilt, the current construction class is forced
                    // into the set allowed for the new fire resistance. Otherwise
                    // UpdatePropertiesCondition would rebuild the list without the selected value.
                    switch (FireResistance)
                    {
                        case FireResistance.I:
                            if (ConstructionClass > ConstructionClass.C0)
                                ConstructionClass = ConstructionClass.C0;
                            break;
                        case FireResistance.II:
                        case FireResistance.III:
                            // Degrees II and III allow C0 and C1. A class above C1 (C2 or C3) is
                            // reset to C0, not to C1.
                            if (ConstructionClass > ConstructionClass.C1)
                                ConstructionClass = ConstructionClass.C0;
                            break;
                        case FireResistance.IV:
                            break;
                        case FireResistance.V:
                            // Degree V allows only C2 and C3, so C0 or C1 is raised to C2. Degree
                            // IV accepts every class and leaves it as it is.
                            if (ConstructionClass < ConstructionClass.C2)
                                ConstructionClass = ConstructionClass.C2;
                            break;
                        default:
                            throw new ArgumentException();
                    }
                    // The condition refresh rebuilds the construction-class item list and
                    // recomputes which window and wall fields are visible for the new combination.
                    UpdatePropertiesCondition();
                    // UPDATE_PROPERTY_VIEW is also sent at the end of UpdatePropertiesCondition when
                    // change notification is enabled, so other listeners may receive it twice.
                    MessageBus.sendMessage((int)MessageCode.UPDATE_PROPERTY_VIEW, this);
                },
            });

            // The item list given here covers all four classes, but UpdatePropertiesCondition
            // clears it and refills it according to FireResistance. This initial list is replaced
            // as soon as the first refresh runs.
            addProperty(new CComboBoxProperty(nameof(ConstructionClass), this, nameof(_ConstructionClass))
            {
                Category = "00_Identification",
                DisplayName = "Класс конструктивной пожарной опасности",
                WidthEditField = 75,
                isAffectsTheResult = true,
                Items =
                {
                    { ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C0),   (int)ConstructionClass.C0   },
                    { ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C1),   (int)ConstructionClass.C1   },
                    { ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C2),   (int)ConstructionClass.C2   },
                    { ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C3),   (int)ConstructionClass.C3   },
                },
                OnChangedByUser = _ => UpdatePropertiesCondition(),
            });

            // This flag and IsHaveInterfloorGap together decide which flame-height rule Calculate
            // uses for C0/C1. If either is set against the plain case, the flame height is taken
            // from the window lower edge instead of twice the window height, so both refresh the
            // visibility of the two window-height fields.
            addProperty(new CBoolProperty(nameof(IsHaveWallsG2G4), this, nameof(_IsHaveWallsG2G4))
            {
                Category = "00_Identification",
                DisplayName = "Отделка, облицовка - Г2-Г4",
                ToolTip = "Наружная отделка и (или) облицовка стен выполнена из материалов группы горючести Г2-Г4",
                isAffectsTheResult = true,
                OnChangedByUser = _ => UpdatePropertiesCondition(),
            });

            addProperty(new CBoolProperty(nameof(IsHaveInterfloorGap), this, nameof(_IsHaveInterfloorGap))
            {
                Category = "00_Identification",
                DisplayName = "Междуэтажные пояса не менее 1,2 м",
                ToolTip = "Имеются противопожарные пояса не менее 1,2 м (или здание одноэтажное)",
                isAffectsTheResult = true,
                OnChangedByUser = _ => UpdatePropertiesCondition(),
            });

            // The items list covers every Material value. SelectedItems is bound to the same
            // _WallMaterials dictionary that the WallMaterials getter and CalcMinQcr read, so a
            // selection change is seen directly by the calculation.
            addProperty(new CComboBoxMultiProperty(nameof(WallMaterials), this, nameof(_WallMaterials))
            {
                DisplayName = "Материалы поверхности наружных конструкций",
                Category = "00_Identification",
                WidthEditField = 200,
                Items = Enum.GetValues(typeof(Material)).Cast<object>().ToDictionary(i => MaterialExtentions.ToLocalizedString((Material)i)),
                SelectedItems = _WallMaterials,
                isAffectsTheResult = true,
                OnChangedByUser = _ =>
                {
                    // The user Qcr field exists only when UserDefined is selected. Property
                    // conditions are refreshed only when that selection flips the field's
                    // visibility.
                    var p = getProperty(nameof(UserMaterialQcr));
                    if (p != null)
                    {
                        // Example: if the user adds UserDefined while the Qcr field is hidden, the
                        // second condition holds and the field is shown. Adding a different
                        // material leaves the visibility unchanged and skips the refresh.
                        var isUserDefined = _WallMaterials.ContainsValue(Material.UserDefined);
                        if ((p.IsVisible && !isUserDefined) || (!p.IsVisible && isUserDefined))
                            UpdatePropertiesCondition();
                    }
                },
            });

            // The value is limited to the range 1..90 in the property's unit. It feeds
            // MaterialExtentions.Qcr for the UserDefined material, both in the material table and
            // in CalcMinQcr.
            addProperty(new CDoubleProperty(nameof(UserMaterialQcr), this, nameof(_UserMaterialQcr))
            {
                Category = "00_Identification",
                DisplayName = "Критический тепловой поток для др. материалов",
                WidthEditField = 150,
                ToolTip = "Критический тепловой поток для воспламенения других материалов",
                Format = "{0:0.##}",
                MeasureUnit = Resources.mukVattPerM2,
                MinValue = 1,
                MaxValue = 90,
                isAffectsTheResult = true,
            });

            // Height is used only by the flame-height rules: Height minus WindowsLowLevel in the
            // C0/C1 case with Г2-Г4 or without floor belts, and min(10, Height) for C2/C3. The
            // minimum of 2 m keeps it positive.
            addProperty(new CDoubleProperty(nameof(Height), this, nameof(_Height))
            {
                Category = "20_Calc",
                DisplayName = "Высота здания",
                WidthEditField = 150,
                ToolTip = "Высота здания до верха покрытия или конька крыши",
                Format = "{0:0.##}",
                MeasureUnit = Resources.muMeter,
                MinValue = 2,
                isAffectsTheResult = true,
            });

            // The field starts hidden. UpdatePropertiesCondition shows it only for C2/C3, where
            // Calculate uses it as the full flame width.
            addProperty(new CDoubleProperty(nameof(WallWidth), this, nameof(_WallWidth))
            {
                Category = "20_Calc",
                DisplayName = "Длина стены здания",
                WidthEditField = 150,
                IsVisible = false,
                isAffectsTheResult = true,
                Format = "{0:0.##}",
                MeasureUnit = Resources.muMeter,
                MinValue = 2,
            });

            // The selected method decides whether the flame width is the manual WindowsWidth or
            // WindowsCount × OneWindowWidth. The refresh swaps which of those fields are visible.
            addProperty(new CComboBoxProperty(nameof(WindowsWidthCalcMethod), this, nameof(_WindowsWidthCalcMethod))
            {
                Category = "20_Calc",
                DisplayName = "Суммарная ширина окон на этаже",
                WidthEditField = 150,
                ToolTip = "Суммарная ширина окон части этажа, выделенной противопожарными стенами или перегородками.",
                ToolTipEx = "За исключением коридоров, лифтовых холлов, тамбуров, лестничных клеток, \nвыделенных противопожарными преградами в соответствии с требованиями нормативных документов, \nа также при отсутствии в них горючей нагрузки.",
                isAffectsTheResult = true,
                Items =
                {
                    { WindowsWidthCalcMethodExtentions.ToLocalizedString(WindowsWidthCalcMethod.Manual),   (int)WindowsWidthCalcMethod.Manual   },
                    { WindowsWidthCalcMethodExtentions.ToLocalizedString(WindowsWidthCalcMethod.ByWindowsCount), (int)WindowsWidthCalcMethod.ByWindowsCount },
                },
                OnChange = _ => UpdatePropertiesCondition(),
            });

            // This is used as the flame width only with the Manual method. A value of 0 with a
            // C0/C1 class makes IsNoFire true, which is why an edit here also refreshes the
            // visibility.
            addProperty(new CDoubleProperty(nameof(WindowsWidth), this, nameof(_WindowsWidth))
            {
                Category = "20_Calc",
                DisplayName = "Суммарная ширина окон на этаже",
                WidthEditField = 150,
                ToolTip = "Суммарная ширина окон части этажа, выделенной противопожарными стенами или перегородками.",
                ToolTipEx = "За исключением коридоров, лифтовых холлов, тамбуров, лестничных клеток, \nвыделенных противопожарными преградами в соответствии с требованиями нормативных документов, \nа также при отсутствии в них горючей нагрузки.",
                isAffectsTheResult = true,
                Format = "{0:0.##}",
                MeasureUnit = Resources.muMeter,
                MinValue = 0,
                OnChangedByUser = _ => UpdatePropertiesCondition(),
            });

            // Zero windows is allowed on purpose: with ByWindowsCount and C0/C1, a count of 0
            // makes IsNoFire true, and the window-geometry fields are then hidden.
            addProperty(new CLimitedProperty<int>(nameof(WindowsCount), this, nameof(_WindowsCount))
            {
                Category = "20_Calc",
                DisplayName = "Количество окон",
                WidthEditField = 150,
                isAffectsTheResult = true,
                MinValue = 0,
                OnChangedByUser = _ => UpdatePropertiesCondition(),
            });

            // The flame width is WindowsCount × OneWindowWidth. With the defaults (5 windows, 1.3
            // m) that gives 6.5 m, so w1 is 3.25 m.
            addProperty(new CDoubleProperty(nameof(OneWindowWidth), this, nameof(_OneWindowWidth))
            {
                Category = "20_Calc",
                DisplayName = "Ширина каждого окна",
                WidthEditField = 150,
                isAffectsTheResult = true,
                Format = "{0:0.##}",
                MeasureUnit = Resources.muMeter,
                MinValue = .5,
            });

            addProperty(new CDoubleProperty(nameof(WindowsHeight), this, nameof(_WindowsHeight))
            {
                Category = "20_Calc",
                DisplayName = "Высота оконных проемов",
                WidthEditField = 150,
                isAffectsTheResult = true,
                Format = "{0:0.##}",
                MeasureUnit = Resources.muMeter,
                MinValue = .5,
            });

            addProperty(new CDoubleProperty(nameof(WindowsLowLevel), this, nameof(_WindowsLowLevel))
            {
                Category = "20_Calc",
                DisplayName = "Высота нижнего края оконных проемов",
                WidthEditField = 150,
                isAffectsTheResult = true,
                Format = "{0:0.##}",
                MeasureUnit = Resources.muMeter,
                MinValue = 0,
            });

            // The item list is built from every FireProtectionSystem value. Any change re-runs the
            // refresh, which shows the coefficient field and locks it to 0.75 when Watering is
            // selected.
            addProperty(new CComboBoxProperty(nameof(FireProtectionSystem), this, nameof(_FireProtectionSystem))
            {
                Category = "20_Calc",
                DisplayName = "Способы огнезащиты",
                WidthEditField = 150,
                isAffectsTheResult = true,
                Items = Enum.GetValues(typeof(FireProtectionSystem)).Cast<int>().ToDictionary(i => FireProtectionSystemExtentions.ToLocalizedString((FireProtectionSystem)i)),
                OnChange = _ => UpdatePropertiesCondition(),
            });

            // The coefficient is limited to 0.01..0.99. It takes effect only through
            // GetActualAttenuationCoefficient, which ignores it and returns 1 when no protection
            // system is selected.
            addProperty(new CDoubleProperty(nameof(AttenuationCoefficient), this, nameof(_AttenuationCoefficient))
            {
                Category = "20_Calc",
                DisplayName = "Коэффициент ослабления излучения",
                WidthEditField = 150,
                isAffectsTheResult = true,
                Format = "{0:0.##}",
                MinValue = .01,
                MaxValue = .99,
            });

            // Neighbours, which derive from this class, skip this step. Only the top-level
            // building listens for OBJECT_PROPERTY_CHANGED and drives the recalculation.
            if (!(this is INeighbour))
            {
                // The first refresh sets the initial visibility from the defaults (degree I, class
                // C0, ByWindowsCount). The subscription lets this building clear its results when
                // any result-affecting property in its subtree changes.
                UpdatePropertiesCondition();
                MessageBus.subscribeToMessage((int)MessageCode.OBJECT_PROPERTY_CHANGED, OnPropertyChanged);
            }
        }
        #endregion

        #region Реализация абстрактных членов CObject
        /// <summary>
        /// Marks the building as the object selected by default and as creatable, and gives its
        /// default display name.
        /// </summary>
        public override bool isDefaultSelectedObject() => true;
        public override string getDefaultName() => "Здание. Фасад";
        public override bool isCreatable() => true;
        #endregion

        #region Реализация IImagedObject
        /// <summary>
        /// The plain image is used until both danger flags are known, that is, until a calculation
        /// has filled the distance dictionaries. After that the danger image is used if either
        /// direction is unsafe, otherwise the safe image.
        /// </summary>
        public virtual string ImageName => IsInDanger.HasValue && IsDanger.HasValue ? (IsInDanger.Value || IsDanger.Value ? "BuildingInDanger.png" : "BuildingInSafe.png") : "Building.png";
        #endregion

        #region Реализация IBuilding
        #region Значения свойств, заданных пользователем
        protected string _Description = String.Empty;
        /// <summary>
        /// Combo-backed values are stored as a pair of the localized label and the enum's integer
        /// value. The FireResistance and ConstructionClass setters rebuild the whole pair so that
        /// label and value stay matched.
        /// </summary>
        protected KeyValuePair<string, int> _FireResistance = new KeyValuePair<string, int>(FireResistanceExtentions.ToLocalizedString(FireResistance.I), (int)FireResistance.I);
        protected KeyValuePair<string, int> _ConstructionClass = new KeyValuePair<string, int>(ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C0), (int)ConstructionClass.C0);
        /// <summary>
        /// By default a single material, BehindWindow, is selected. The dictionary maps localized
        /// names to Material values, and the WallMaterials getter reads only the values.
        /// </summary>
        protected Dictionary<string, object> _WallMaterials = new Dictionary<string, object>
        {
            { MaterialExtentions.ToLocalizedString(Material.BehindWindow), Material.BehindWindow },
        };
        /// <summary>
        /// These defaults make a working first calculation. For C0/C1 without Г2-Г4 and with floor
        /// belts, the flame is 2 × 1.4 = 2.8 m high and 5 × 1.3 = 6.5 m wide.
        /// </summary>
        protected double _UserMaterialQcr = 8;
        protected bool _IsHaveInterfloorGap = true;
        protected double _Height = 6;
        protected double _WallWidth = 10;
        protected KeyValuePair<string, int> _WindowsWidthCalcMethod = new KeyValuePair<string, int>(WindowsWidthCalcMethodExtentions.ToLocalizedString(WindowsWidthCalcMethod.ByWindowsCount), (int)WindowsWidthCalcMethod.ByWindowsCount);
        protected double _WindowsWidth = 6.5;
        protected int _WindowsCount = 5;
        protected double _OneWindowWidth = 1.3;
        protected double _WindowsHeight = 1.4;
        protected double _WindowsLowLevel = 1.5;
        protected KeyValuePair<string, int> _FireProtectionSystem = new KeyValuePair<string, int>(FireProtectionSystemExtentions.ToLocalizedString(FireProtectionSystem.None), (int)FireProtectionSystem.None);
        protected double _AttenuationCoefficient = .75;

        public string Description => _Description;
        public FireResistance FireResistance { get => (FireResistance)_FireResistance.Value; protected set => _FireResistance = new KeyValuePair<string, int>(FireResistanceExtentions.ToLocalizedString(value), (int)value); }
        public ConstructionClass ConstructionClass { get => (ConstructionClass)_ConstructionClass.Value; protected set => _ConstructionClass = new KeyValuePair<string, int>(ConstructionClassExtentions.ToLocalizedString(value), (int)value); }
        /// <summary>
        /// Returns the values of the selection dictionary cast to Material. If nothing is selected,
        /// the sequence is empty and CalcMinQcr cannot take a minimum.
        /// </summary>
        public IEnumerable<Material> WallMaterials => _WallMaterials.Select(kv => (Material)kv.Value);
        public double UserMaterialQcr => _UserMaterialQcr;
        public bool IsHaveWallsG2G4 => _IsHaveWallsG2G4;
        public bool IsHaveInterfloorGap => _IsHaveInterfloorGap;
        public double Height => _Height;
        public double WallWidth => _WallWidth;
        public WindowsWidthCalcMethod WindowsWidthCalcMethod => (WindowsWidthCalcMethod)_WindowsWidthCalcMethod.Value;
        public double WindowsWidth => _WindowsWidth;
        public int WindowsCount => _WindowsCount;
        public double OneWindowWidth => _OneWindowWidth;
        public double WindowsHeight => _WindowsHeight;
        public double WindowsLowLevel => _WindowsLowLevel;
        public FireProtectionSystem FireProtectionSystem => (FireProtectionSystem)_FireProtectionSystem.Value;
        /// <summary>
        /// Returns the factor by which the incoming heat flux is multiplied when this building is
        /// the irradiated one: 1 without protection, and the stored coefficient for Watering or
        /// Shield. Any other enum value throws.
        /// </summary>
        public double GetActualAttenuationCoefficient()
        {
            switch (FireProtectionSystem)
            {
                case FireProtectionSystem.None:
                    return 1;
                case FireProtectionSystem.Watering:
                case FireProtectionSystem.Shield:
                    return _AttenuationCoefficient;
                default:
                    throw new ArgumentException();
            }
        }
        public double AttenuationCoefficient => _AttenuationCoefficient;
        #endregion

        /// <summary>
        /// Keyed by the other building of a pair. The value is the distance this building needs
        /// when that other building burns: r2res stored on this building, and r1res stored on the
        /// neighbour under this building's key. Dictionary.Add throws on a repeated key, so Reset
        /// must clear these before each Calculate.
        /// </summary>
        public Dictionary<IBuilding, double> DangerouslessDistance = new Dictionary<IBuilding, double>();

        #region Latex
        /// <summary>
        /// Calculate builds the whole report into this buffer, and LatexCode returns it. A
        /// Neighbour's buffer is appended into the owner's report after that neighbour's own
        /// Calculate runs.
        /// </summary>
        protected readonly StringBuilder _latex = new StringBuilder();
        public string LatexCode => _latex.ToString();
        #endregion
        #endregion

        #region Обработчики событий
        /// <summary>
        /// Re-derives the allowed construction classes and the visibility and read-only state of
        /// the dependent fields from the current values, calls the base refresh with its children,
        /// and then notifies the view. bWithChilds is not read here: the base is always called with
        /// true.
        /// </summary>
        public override void UpdatePropertiesCondition(bool bWithChilds = false)
        {
            // The cast assumes the ConstructionClass property was added by initialize. The list is
            // cleared and rebuilt on every call, so it always reflects the current FireResistance.
            var cc = (getProperty(nameof(ConstructionClass)) as CComboBoxProperty).Items;
            cc.Clear();
            switch (FireResistance)
            {
                case FireResistance.I:
                    cc.Add(ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C0), (int)ConstructionClass.C0);
                    break;
                case FireResistance.II:
                case FireResistance.III:
                    cc.Add(ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C0), (int)ConstructionClass.C0);
                    cc.Add(ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C1), (int)ConstructionClass.C1);
                    break;
                case FireResistance.IV:
                    cc.Add(ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C0), (int)ConstructionClass.C0);
                    cc.Add(ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C1), (int)ConstructionClass.C1);
                    cc.Add(ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C2), (int)ConstructionClass.C2);
                    cc.Add(ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C3), (int)ConstructionClass.C3);
                    break;
                case FireResistance.V:
                    cc.Add(ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C2), (int)ConstructionClass.C2);
                    cc.Add(ConstructionClassExtentions.ToLocalizedString(ConstructionClass.C3), (int)ConstructionClass.C3);
                    break;
                default:
                    throw new ArgumentException();
            }
            getProperty(nameof(UserMaterialQcr)).IsVisible = _WallMaterials.ContainsValue(Material.UserDefined);
            // WindowsHeight is shown only in the C0/C1 case where Calculate doubles it: no Г2-Г4
            // finish and floor belts present. WindowsLowLevel on the next line is shown in the
            // opposite C0/C1 case, so at most one of the two is visible.
            getProperty(nameof(WindowsHeight)).IsVisible = (ConstructionClass == ConstructionClass.C0 || ConstructionClass == ConstructionClass.C1) && !IsHaveWallsG2G4 && IsHaveInterfloorGap;
            getProperty(nameof(WindowsLowLevel)).IsVisible = (ConstructionClass == ConstructionClass.C0 || ConstructionClass == ConstructionClass.C1) && (IsHaveWallsG2G4 || !IsHaveInterfloorGap);
            // For C2/C3 the flame width comes from WallWidth alone, so every window-width input is
            // hidden. For C0/C1 only the inputs of the selected width method are shown.
            var isC2C3 = ConstructionClass == ConstructionClass.C2 || ConstructionClass == ConstructionClass.C3;
            getProperty(nameof(WindowsWidthCalcMethod)).IsVisible = !isC2C3;
            getProperty(nameof(WindowsWidth)).IsVisible = !isC2C3 && WindowsWidthCalcMethod == WindowsWidthCalcMethod.Manual;
            getProperty(nameof(OneWindowWidth)).IsVisible = !isC2C3 && WindowsWidthCalcMethod == WindowsWidthCalcMethod.ByWindowsCount;
            getProperty(nameof(WindowsCount)).IsVisible = !isC2C3 && WindowsWidthCalcMethod == WindowsWidthCalcMethod.ByWindowsCount;
            getProperty(nameof(WallWidth)).IsVisible = isC2C3;
            // With no windows no fire scenario is computed, so the geometry fields are hidden.
            // WindowsCount and WindowsWidth stay visible so the user can enter a non-zero value
            // again.
            if (IsNoFire)
            {
                getProperty(nameof(WindowsHeight)).IsVisible = getProperty(nameof(WindowsLowLevel)).IsVisible = getProperty(nameof(OneWindowWidth)).IsVisible = false;
            }
            getProperty(nameof(AttenuationCoefficient)).IsVisible = FireProtectionSystem != FireProtectionSystem.None;
            // Watering overwrites the stored coefficient with 0.75 on every refresh and locks the
            // field. A value typed for Shield is therefore lost when the user switches to
            // Watering, and it is not restored on switching back.
            if (FireProtectionSystem == FireProtectionSystem.Watering)
            {
                _AttenuationCoefficient = .75;
                getProperty(nameof(AttenuationCoefficient)).IsReadOnly = true;
            }
            else
            {
                getProperty(nameof(AttenuationCoefficient)).IsReadOnly = false;
            }
            base.UpdatePropertiesCondition(true);
            if (IsChangeNotificationEnabled)
                MessageBus.sendMessage((int)MessageCode.UPDATE_PROPERTY_VIEW, this);
        }
        #endregion

        #region Загрузка
        /// <summary>
        /// After loading, the multi-select property runs RestoreObjectsFromTheirsNames, and
        /// SelectedItems is then reassigned from the property's loaded value. The final refresh
        /// recomputes the item lists and visibility, which are not stored with the object.
        /// </summary>
        public override void afterLoad()
        {
            base.afterLoad();
            // The pattern match skips the restore if the property is missing or of another type.
            // The refresh still runs in that case.
            if (getProperty(nameof(WallMaterials)) is CComboBoxMultiProperty prop)
            {
                prop.RestoreObjectsFromTheirsNames();
                prop.SelectedItems = prop.getValue();
            }
            UpdatePropertiesCondition();
        }
        #endregion

        #region Расчет
        #region Очистка отчета
        /// <summary>
        /// Clears everything Calculate produces: the report text, the six result values (set to
        /// NaN), and the distance dictionary of this building and, through INeighbour.Reset, of
        /// each neighbour child. Calculate calls Dictionary.Add on both, so without this a second
        /// run would throw on the repeated keys.
        /// </summary>
        public void Reset()
        {
            _latex.Clear();
            _FlameWidth = _FlameHeight = _w = _h = _minQcr = _qCorrect = double.NaN;
            DangerouslessDistance.Clear();
            getChildsCast<INeighbour>().ForEach(ch => ch.Reset());
        }

        /// <summary>
        /// Handles OBJECT_PROPERTY_CHANGED for the whole document. Every top-level building
        /// receives every message, so each one checks whether the changed property belongs to its
        /// own subtree.
        /// </summary>
        private void OnPropertyChanged(object arg)
        {
            if (arg is IProperty property)
            {
                if (property.isAffectsTheResult)
                {
                    // Walks up from the changed object while it is a nested neighbour to find its
                    // top-level building. Example: a property of a Neighbour under this building
                    // climbs to this, while a property of this building stops at once because it
                    // is not an INeighbour.
                    IObject parent = property.LinkedObject;
                    while (parent is IBuilding && parent is INeighbour)
                        parent = parent.getParent();
                    if (parent == this)
                    {
                        Reset();
                        // UPDATE_ALL_VIEWS is sent only after the results are cleared, and only by
                        // the owning building.
                        MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);
                    }
                }
            }
        }
        #endregion

        #region Наработки
        /// <summary>
        /// Configuration factor between a flame rectangle of half-width _w and half-height _h and a
        /// point at distance r. It needs _w and _h set by Calculate, and it is NaN after Reset. As
        /// r approaches 0, both square roots reduce to w and h, and the bracket becomes atan(h/w) +
        /// atan(w/h) = π/2, so the factor tends to 0.25. It falls as r grows.
        /// </summary>
        protected double GetFq(double r)
        {
            return 1d / (2 * Math.PI) * (_w / Math.Sqrt(_w * _w + r * r) * Math.Atan(_h / Math.Sqrt(_w * _w + r * r)) + _h / Math.Sqrt(_h * _h + r * r) * Math.Atan(_w / Math.Sqrt(_h * _h + r * r)));
        }
        /// <summary>
        /// Incident heat flux at distance r: 376 (the 94 · 4 written in the report formula) times
        /// GetFq, optionally multiplied by args[0], the irradiated building's attenuation
        /// coefficient. Any further args are ignored. Near r = 0 without a coefficient, the result
        /// tends to 376 · 0.25 = 94.
        /// </summary>
        protected double GetQ(double r, params double[] args)
        {
            double ret = 376d * GetFq(r);
            if (args.Length != 0)
                ret *= args[0];
            return ret;
        }
        /// <summary>
        /// Stores the smallest critical heat flux among the selected wall materials in _minQcr,
        /// because CalcQcorrect and the reverse-direction search read the field. Min throws
        /// InvalidOperationException when no material is selected.
        /// </summary>
        protected void CalcMinQcr(out double res, out string strf)
        {
            res = _minQcr = WallMaterials.Select(m => MaterialExtentions.Qcr(m, UserMaterialQcr)).Min();
            CCommonFunctions.StrF(minQcr, out string _, out strf);
        }
        /// <summary>
        /// Must run after CalcMinQcr, because it reads _minQcr, which is NaN after Reset. The
        /// allowed flux is 80 % of the minimum. Example: 12.5 gives 10.
        /// </summary>
        protected void CalcQcorrect(out double res, out string strf)
        {
            res = _qCorrect = _minQcr * .8;
            CCommonFunctions.StrF(qCorrect, out string _, out strf);
        }
        /// <summary>
        /// Searches for the distance at which this building's flux, multiplied by coef, falls to
        /// the allowed flux q. The search is handed GetQ, a 0.001 tolerance, a start value of 15
        /// and the extra argument 3. When Utils.Dichotomy reports failure, the result is set to 1 m
        /// and printed as "less than 1 m".
        /// </summary>
        protected void GetRmin(double q, double coef, out double res, out string strf)
        {
            res = 15;
            if (!Utils.Dichotomy(GetQ, q, .001, ref res, 3, coef))
            {
                res = 1;
                strf = "\\text{менее 1 м}";
            }
            else
            {
                strf = $"{LatexUtils.ToLatexString(string.Format("{0:0.##}", res))}~\\text{{м}}";
            }
        }
        /// <summary>
        /// The minimum distance for the building's class: 6 m for C0/C1 and 10 m for C2/C3.
        /// Calculate never reports a distance smaller than the larger of the two buildings' limits.
        /// </summary>
        protected internal double NormativeDistanceLimit => ConstructionClass == ConstructionClass.C0 || ConstructionClass == ConstructionClass.C1 ? 6 : 10;
        /// <summary>
        /// True only for C0/C1 facades with no windows under the selected width method. A C2/C3
        /// building always has a fire scenario, because its flame width comes from WallWidth.
        /// </summary>
        protected bool IsNoFire => (ConstructionClass == ConstructionClass.C0 || ConstructionClass == ConstructionClass.C1)
           && ((WindowsWidthCalcMethod == WindowsWidthCalcMethod.ByWindowsCount && WindowsCount == 0) || (WindowsWidthCalcMethod == WindowsWidthCalcMethod.Manual && WindowsWidth == 0));
        #endregion

        /// <summary>
        /// Builds the report in three sections. The first holds this building's flame and flux
        /// curve, then each neighbour's own Calculate output. The second holds per-pair allowed
        /// fluxes and minimum distances in both directions, stored in the DangerouslessDistance
        /// dictionaries. The third is a summary table. Reset must have been called first, because
        /// the pair loop uses Dictionary.Add.
        /// </summary>
        public virtual void Calculate()
        {
            // Section one calls ch.Calculate for every neighbour, which must happen before the
            // pair loop. The pair loop then calls neighbour.GetRmin and neighbour.GetQ, which use
            // the neighbour's own _w and _h rather than this building's.
            var neighbours = getChildsCastSorted<Neighbour>();
            using (new CLatexSection(_latex, "Расчет теплового потока"))
            {
                _latex.AddSubSection($"Тепловой поток при пожаре в здании «{base.Name.ToLatexValidString()}»");
                // Without windows no flame geometry is computed, so _w and _h keep their NaN
                // values, and the pair loop below uses normative limits instead of GetRmin for
                // this building.
                if (IsNoFire)
                {
                    _latex.AddParagraph($"В рассматриваемой стене здания «{base.Name.ToLatexValidString()}» нет оконных проемов, поэтому сценарий пожара не рассматривается.");
                }
                else
                {
                    string heightLatex, heightMeter, widthLatex, widthMeter;
                    if (ConstructionClass == ConstructionClass.C0 || ConstructionClass == ConstructionClass.C1)
                    {
                        // This branch matches the visibility of WindowsLowLevel. Example: with
                        // Height 6 and WindowsLowLevel 1.5, L = 4.5 m. With Height 14, the
                        // equation shows 12.5 and the flame height is then capped at 10.
                        if (IsHaveWallsG2G4 || !IsHaveInterfloorGap)
                        {
                            _latex.AddParagraph("При наличии наружной отделки, облицовки стен из материалов группы горючести Г2-Г4, а также для стен с оконными проемами без междуэтажных поясов или с поясами шириной менее 1,2~м, высота пламени принимается от низа оконных проемов до верха покрытия здания (но не более 10~м).");
                            _latex.AddParagraph($"Высота от низа оконных проемов до верха покрытия здания:");
                            _FlameHeight = Height - WindowsLowLevel;
                            CCommonFunctions.StrF(FlameHeight, out heightLatex, out heightMeter);
                            _latex.AddEquation($"L = {this.Str(nameof(Height))} - {this.Str(nameof(WindowsLowLevel))} = {heightMeter}");
                            if (_FlameHeight > 10) _FlameHeight = 10;
                            // StrF is called again after the cap, so heightLatex, which is later
                            // used for h1, holds the capped value, while the equation above still
                            // shows the uncapped height difference.
                            CCommonFunctions.StrF(FlameHeight, out heightLatex, out heightMeter);
                            _latex.AddParagraph($"Высота пламени составляет: $h_{{пл.}} = {heightMeter}$.");
                        }
                        else
                        {
                            _latex.AddParagraph($"Высота пламени для зданий, сооружений I-IV степеней огнестойкости, класса конструктивной пожарной опасности С0 и С1 принимается равной удвоенной высоте оконных проемов:");
                            // Unlike the other branches, this height is not capped at 10 m. With
                            // the default 1.4 m windows it is 2.8 m.
                            _FlameHeight = WindowsHeight * 2;
                            CCommonFunctions.StrF(FlameHeight, out heightLatex, out heightMeter);
                            _latex.AddEquation($"h_{{пл.}} = {this.Str(nameof(WindowsHeight))} \\cdot 2 = {heightMeter}.");
                        }
                    }
                    else if (ConstructionClass == ConstructionClass.C2 || ConstructionClass == ConstructionClass.C3)
                    {
                        _latex.AddParagraph("Для зданий и сооружений IV степени огнестойкости класса С2-С3 и V степени огнестойкости высота принимается равной высоте здания до верха покрытия или конька крыши (но не более 10~м).");
                        _latex.AddParagraph($"Высота здания: $h_{{зд.}} = {this.StrF(nameof(Height))}$.");
                        // Example: a 6 m building gives a 6 m flame, and a 12 m building gives 10
                        // m.
                        _FlameHeight = Math.Min(10, Height);
                        CCommonFunctions.StrF(FlameHeight, out heightLatex, out heightMeter);
                        _latex.AddParagraph($"Высота пламени составляет: $h_{{пл.}} = {heightMeter}$.");
                    }
                    else
                    {
                        throw new ArgumentException();
                    }
                    // GetFq works with half-dimensions, so _h and _w hold half the flame height
                    // and width. Defaults: 2.8 / 2 = 1.4 and 6.5 / 2 = 3.25.
                    _h = _FlameHeight / 2;
                    CCommonFunctions.StrF(h, out string heightHalfLatex, out string heightHalfMeter);
                    if (ConstructionClass == ConstructionClass.C0 || ConstructionClass == ConstructionClass.C1)
                    {
                        _latex.AddParagraph("Длина поверхности пламени для зданий, сооружений I-IV степеней огнестойкости, класса конструктивной пожарной опасности С0 и С1 принимается равной сумме горизонтальных размеров окон в помещениях пожара (без учета простенков между окнами):");
                        if (WindowsWidthCalcMethod == WindowsWidthCalcMethod.ByWindowsCount)
                        {
                            // With ByWindowsCount, the width is the number of windows times the
                            // width of each window.
                            _FlameWidth = WindowsCount * OneWindowWidth;
                            CCommonFunctions.StrF(FlameWidth, out widthLatex, out widthMeter);
                            _latex.AddEquation($"w_{{пл.}} = {this.Str(nameof(WindowsCount))} \\cdot {this.Str(nameof(OneWindowWidth))} = {widthMeter}.");
                        }
                        else
                        {
                            _FlameWidth = WindowsWidth;
                            CCommonFunctions.StrF(FlameWidth, out widthLatex, out widthMeter);
                            _latex.AddEquation($"w_{{пл.}} = {widthMeter}.");
                        }
                    }
                    else if (ConstructionClass == ConstructionClass.C2 || ConstructionClass == ConstructionClass.C3)
                    {
                        _latex.AddParagraph("Для зданий и сооружений IV степени огнестойкости класса С2-С3 и V степени огнестойкости длина пламени принимается равной длине стены здания, обращенной к соседнему объекту.");
                        _latex.AddParagraph($"Длина стены, обращенной к соседнему зданию: ${this.StrF(nameof(WallWidth))}$.");
                        _FlameWidth = WallWidth;
                        CCommonFunctions.StrF(FlameWidth, out widthLatex, out widthMeter);
                        _latex.AddEquation($"w_{{пл.}} = {widthMeter}.");
                    }
                    else
                    {
                        throw new ArgumentException();
                    }
                    _w = _FlameWidth / 2;
                    CCommonFunctions.StrF(w, out string widthHalfLatex, out string widthHalfMeter);

                    _latex.AddParagraph("Зависимость теплового потока от расстояния представлена отношением:");
                    // The generic formula is written with symbols only; the next equation repeats
                    // it with the numbers substituted.
                    _latex.AddEquation($"q_{{пад.}}(r) = 94 \\cdot 4 \\cdot \\left[ \\frac{{1}}{{2 \\pi}} \\cdot \\left( \\frac{{w_1}}{{\\sqrt{{w_1^2 + r^2}}}} \\arctan \\frac{{h_1}}{{\\sqrt{{w_1^2 + r^2}}}} + \\frac{{h_1}}{{\\sqrt{{h_1^2 + r^2}}}} \\arctan \\frac{{w_1}}{{\\sqrt{{h_1^2 + r^2}}}} \\right) \\right],");
                    _latex.AddParagraph($"где $h_1 = h_{{пл.}} / 2 = {heightLatex} / 2 = {heightHalfMeter}$; $w_1 = w_{{пл.}} / 2 = {widthLatex} / 2 = {widthHalfMeter}$ (рис.~А.3.2~СП~4):");
                    _latex.AddEquation($"q_{{пад.}}(r) = 94 \\cdot 4 \\cdot \\left[ \\frac{{1}}{{2 \\pi}} \\cdot \\left( \\frac{{{widthHalfLatex}}}{{\\sqrt{{{widthHalfLatex}^2 + r^2}}}} \\arctan \\frac{{{heightHalfLatex}}}{{\\sqrt{{{widthHalfLatex}^2 + r^2}}}} + \\frac{{{heightHalfLatex}}}{{\\sqrt{{{heightHalfLatex}^2 + r^2}}}} \\arctan \\frac{{{widthHalfLatex}}}{{\\sqrt{{{heightHalfLatex}^2 + r^2}}}} \\right) \\right].");
                    _latex.AddParagraph("Результаты расчета теплового потока представлены ниже.");
                    // The curve is sampled at twelve fixed distances from 3 to 25 m, without an
                    // attenuation coefficient, and plotted on a 0..25 axis with no marked point.
                    // Each chart image goes to a new temporary file that the figure references.
                    var points = new[] { 3, 4, 5, 6, 7, 8, 10, 12, 14, 17, 20, 25 }.Select(r => new Tuple<double, double>(r, GetQ(r)));
                    var chart = new HeatFlowChart();
                    chart.RenderChart(points, 0, 25, null);
                    var imageFileName = TempFilesBus.GetTempFileName();
                    chart.SaveToPng(imageFileName);
                    _latex.AddFigure($"Зависимость теплового потока при пожаре в здании «{base.Name.ToLatexValidString()}» от расстояния до облучаемого объекта", imageFileName);
                }
                // Each neighbour's report is appended inside this section after its own
                // calculation, so the first section covers every building's fire.
                foreach (Neighbour ch in neighbours)
                {
                    ch.Calculate();
                    _latex.AppendLine(ch.LatexCode);
                }
            }
            using (new CLatexSection(_latex, "Определение минимального противопожарного расстояния"))
            {
                _latex.AddParagraph($"Горючие материалы наружных конструкций здания «{base.Name.ToLatexValidString()}»:");
                // Each selected material is listed with its critical flux, using UserMaterialQcr
                // for the UserDefined material.
                using (var t = _latex.NewTable("", new[] { .5, .5 }))
                {
                    t.AddRow("Горючий материал", "Критическая плотность теплового потока, " + Resources.mukVattPerM2);
                    foreach (var m in WallMaterials)
                        t.AddRow(MaterialExtentions.ToLocalizedString(m), string.Format("{0:0.##}", MaterialExtentions.Qcr(m, UserMaterialQcr)));
                }
                // Both of these calls also store _minQcr and _qCorrect, which are needed later for
                // the reverse-direction search.
                CalcMinQcr(out _, out string minq);
                _latex.AddParagraph($"Минимальная критическая плотность теплового потока для здания «{base.Name.ToLatexValidString()}» составляет ${minq}$.");
                CalcQcorrect(out _, out string qcorr);
                _latex.AddParagraph($"Допустимая плотность теплового потока для здания «{base.Name.ToLatexValidString()}» составляет:");
                _latex.AddEquation($"q_{{доп.1}} = 0{{,}}8 \\cdot q_{{крит.}} = {qcorr}.");
                // thisCoef attenuates the flux reaching this building when a neighbour burns. It
                // is 1 without protection, so GetRmin then searches the raw curve.
                var thisCoef = GetActualAttenuationCoefficient();
                var k1 = this.Str(nameof(AttenuationCoefficient));
                if (FireProtectionSystem == FireProtectionSystem.Watering)
                {
                    _latex.AddParagraph($"Здание «{base.Name.ToLatexValidString()}» оборудовано водяной завесой в соответствии с СП~5.13130. Коэффициент ослабления падающего теплового потока принимается равным ${k1}$.");
                }
                else if (FireProtectionSystem == FireProtectionSystem.Shield)
                {
                    _latex.AddParagraph($"Здание «{base.Name.ToLatexValidString()}» оборудовано противопожарными экранами (шторами). Коэффициент ослабления падающего теплового потока принимается равным ${k1}$.");
                }
                // This notice is written once for this building. For each pair, r1 then falls back
                // to the neighbour's normative limit instead of a search.
                if (IsNoFire)
                    _latex.AddParagraph($"В рассматриваемой стене здания «{base.Name.ToLatexValidString()}» нет оконных проемов, поэтому сценарий пожара не рассматривается.");
                foreach (Neighbour neighbour in neighbours)
                {
                    using (new CLatexSubSection(_latex, $"«{base.Name.ToLatexValidString()}» --- «{neighbour.Name.ToLatexValidString()}»"))
                    {
                        _latex.AddParagraph($"Горючие материалы наружных конструкций здания «{neighbour.Name.ToLatexValidString()}»:");
                        using (var t = _latex.NewTable("", new[] { .5, .5 }))
                        {
                            t.AddRow("Горючий материал", "Критическая плотность теплового потока, " + Resources.mukVattPerM2);
                            foreach (var m in neighbour.WallMaterials)
                                t.AddRow(MaterialExtentions.ToLocalizedString(m), string.Format("{0:0.##}", MaterialExtentions.Qcr(m, neighbour.UserMaterialQcr)));
                        }
                        // The neighbour's values are computed on the neighbour itself, so its
                        // _minQcr and _qCorrect are stored there, and nqcorr is the target flux
                        // for a fire in this building.
                        neighbour.CalcMinQcr(out _, out string nminq);
                        _latex.AddParagraph($"Минимальная критическая плотность теплового потока для здания «{neighbour.Name.ToLatexValidString()}» составляет ${nminq}$.");
                        neighbour.CalcQcorrect(out double nqcorr, out string nqcorr_s);
                        _latex.AddParagraph($"Допустимая плотность теплового потока для здания «{neighbour.Name.ToLatexValidString()}» составляет:");
                        _latex.AddEquation($"q_{{доп.2}} = 0{{,}}8 \\cdot q_{{крит.}} = {nqcorr_s}.");
                        var neighbourCoef = neighbour.GetActualAttenuationCoefficient();
                        var k2 = neighbour.Str(nameof(AttenuationCoefficient));
                        if (neighbour.FireProtectionSystem == FireProtectionSystem.Watering)
                        {
                            _latex.AddParagraph($"Здание «{neighbour.Name.ToLatexValidString()}» оборудовано водяной завесой в соответствии с СП~5.13130. Коэффициент ослабления падающего теплового потока принимается равным ${k2}$.");
                        }
                        else if (neighbour.FireProtectionSystem == FireProtectionSystem.Shield)
                        {
                            _latex.AddParagraph($"Здание «{neighbour.Name.ToLatexValidString()}» оборудовано противопожарными экранами (шторами). Коэффициент ослабления падающего теплового потока принимается равным ${k2}$.");
                        }
                        double r1res;
                        string r1;
                        // Direction 1: this building burns and the neighbour is irradiated. The
                        // target is the neighbour's allowed flux, attenuated by the neighbour's
                        // coefficient.
                        if (IsNoFire)
                        {
                            // Without a fire scenario, the stored distance is the neighbour's
                            // normative limit, so the maximum taken below is unchanged by this
                            // direction.
                            r1res = neighbour.NormativeDistanceLimit;
                            r1 = $"{LatexUtils.ToLatexString(string.Format("{0:0.##}", r1res))}~\\text{{м}}";
                        }
                        else
                        {
                            GetRmin(nqcorr, neighbourCoef, out r1res, out r1);
                            _latex.AddParagraph($"При пожаре в здании «{base.Name.ToLatexValidString()}» безопасное расстояние для здания «{neighbour.Name.ToLatexValidString()}» составляет ${r1}$.");
                            // The chart marks the found distance at the neighbour's allowed flux
                            // on the attenuated curve.
                            var points = new[] { 3, 4, 5, 6, 7, 8, 10, 12, 14, 17, 20, 25 }.Select(r => new Tuple<double, double>(r, GetQ(r, neighbourCoef)));
                            var chart = new HeatFlowChart();
                            chart.RenderChart(points, 0, 25, new[] { new Tuple<double, double>(r1res, nqcorr) });
                            var imageFileName = TempFilesBus.GetTempFileName();
                            chart.SaveToPng(imageFileName);
                            _latex.AddFigure($"Зависимость теплового потока при пожаре в здании «{base.Name.ToLatexValidString()}» от расстояния до облучаемого объекта «{neighbour.Name.ToLatexValidString()}»", imageFileName);
                        }
                        // The key is this building, so the neighbour's dictionary holds the
                        // distance the neighbour needs from this building's fire. IsDanger reads
                        // this entry.
                        neighbour.DangerouslessDistance.Add(this, r1res);
                        double r2res;
                        string r2;
                        // Direction 2: the neighbour burns and this building is irradiated. It
                        // uses the neighbour's flame geometry, this building's _qCorrect set
                        // above, and thisCoef.
                        if (neighbour.IsNoFire)
                        {
                            _latex.AddParagraph($"В рассматриваемой стене здания «{neighbour.Name.ToLatexValidString()}» нет оконных проемов, поэтому сценарий пожара не рассматривается.");
                            r2res = NormativeDistanceLimit;
                            r2 = $"{LatexUtils.ToLatexString(string.Format("{0:0.##}", r2res))}~\\text{{м}}";
                        }
                        else
                        {
                            neighbour.GetRmin(_qCorrect, thisCoef, out r2res, out r2);
                            _latex.AddParagraph($"При пожаре в здании «{neighbour.Name.ToLatexValidString()}» безопасное расстояние для здания «{base.Name.ToLatexValidString()}» составляет ${r2}$.");
                            var points = new[] { 3, 4, 5, 6, 7, 8, 10, 12, 14, 17, 20, 25 }.Select(r => new Tuple<double, double>(r, neighbour.GetQ(r, thisCoef)));
                            var chart = new HeatFlowChart();
                            chart.RenderChart(points, 0, 25, new[] { new Tuple<double, double>(r2res, _qCorrect) });
                            var imageFileName = TempFilesBus.GetTempFileName();
                            chart.SaveToPng(imageFileName);
                            _latex.AddFigure($"Зависимость теплового потока при пожаре в здании «{neighbour.Name.ToLatexValidString()}» от расстояния до облучаемого объекта «{base.Name.ToLatexValidString()}»", imageFileName);
                        }
                        // The key is the neighbour, so this building's dictionary holds the
                        // distance it needs from the neighbour's fire. IsInDanger and the summary
                        // read this entry.
                        DangerouslessDistance.Add(neighbour, r2res);
                        using (var tt = _latex.NewTable("Определение минимального противопожарного расстояния:", new[] { .25, .25, .25, .25 }))
                        {
                            tt.AddRow("Объект пожара", "Облучаемый объект", "Допустимый тепловой поток", "Минимальное расстояние");
                            tt.AddRow(base.Name.ToLatexValidString(), neighbour.Name.ToLatexValidString(), $"${nqcorr_s}$", $"${r1}$");
                            tt.AddRow(neighbour.Name.ToLatexValidString(), base.Name.ToLatexValidString(), $"${qcorr}$", $"${r2}$");
                        }
                        // Each direction is raised to the limit of the irradiated building, and
                        // the larger result is taken. Example: r2res 7.5 with this building C0
                        // (limit 6), and r1res 4.2 with the neighbour C2 (limit 10), gives
                        // max(7.5, 10) = 10 m.
                        var minDist = Math.Max(Math.Max(r2res, NormativeDistanceLimit), Math.Max(r1res, neighbour.NormativeDistanceLimit));
                        _latex.AddParagraph($"Согласно результатам расчета, а также с учетом требований п.~А.1.1 СП~4.13130.2013, \\textbf{{минимальное противопожарное расстояние между «{base.Name.ToLatexValidString()}» и «{neighbour.Name.ToLatexValidString()}» составляет {minDist:0.##}~м}}.");
                        // An actual distance equal to the minimum counts as compliant.
                        var isActDist = neighbour.ActualDistance >= minDist;
                        _latex.AddParagraph($"Фактическое расстояние между зданиями (${neighbour.StrF(nameof(Neighbour.ActualDistance))}$) {(isActDist ? "не меньше" : "меньше")} расчетного, следовательно, \\textbf{{условие нераспространения пожара {(isActDist ? "выполняется" : "не выполняется")}}}.");
                    }
                }
            }
            using (new CLatexSubSection(_latex, "Результаты расчета"))
            {
                // IsGood starts true and is cleared by any non-compliant neighbour. With no
                // neighbours the table is empty and the positive conclusion is printed.
                bool IsGood = true;
                using (var t = _latex.NewTable("", new[] { .25, .25, .25, .25 }))
                {
                    t.AddRow("Облучаемый объект", "Минимальное допустимое расстояние,~м", "Фактическое расстояние,~м", "Вывод");
                    foreach (var item in neighbours)
                    {
                        // This matches minDist above, so the summary agrees with the pair section:
                        // the larger of the two stored distances, each raised to its normative
                        // limit.
                        var minDist = Math.Max(Math.Max(DangerouslessDistance[item], NormativeDistanceLimit), Math.Max(item.DangerouslessDistance[this], item.NormativeDistanceLimit));
                        // Both dictionary lookups rely on the pair loop having added an entry for
                        // every neighbour. The indexer throws KeyNotFoundException otherwise.
                        var isActDist = minDist <= item.ActualDistance;
                        IsGood &= isActDist;
                        string conclusion = isActDist ? "соответствует" : "не соответствует";
                        t.AddRow(item.Name.ToLatexValidString(), string.Format("{0:0.##}", minDist), string.Format("{0:0.##}", item.ActualDistance), conclusion);
                    }
                }
                _latex.AddParagraph(IsGood ? "Согласно результатам расчета, условие нераспространия пожара между рассматриваемыми объектами выполняется, фактические расстояния безопасны." : "Согласно результатам расчета, условие нераспространия пожара между рассматриваемыми объектами не выполняется, фактические расстояния не безопасны.");
            }
        }
        #endregion

        #region Вычисляемые переменные
        /// <summary>
        /// Answers whether this building is exposed: the distance it needs from each neighbour's
        /// fire, compared with that neighbour's ActualDistance. It returns null before any
        /// calculation or if any neighbour lacks an entry, and false only when every neighbour is
        /// far enough.
        /// </summary>
        public virtual bool? IsInDanger
        {
            get
            {
                // An empty dictionary means Reset has run and Calculate has not, so the state is
                // unknown. This also covers a building without neighbours.
                if (!DangerouslessDistance.Any()) return null;
                foreach (Neighbour item in getChildsCast<Neighbour>())
                {
                    if (DangerouslessDistance.TryGetValue(item, out double distance))
                    {
                        // True as soon as any neighbour is closer than the distance this building
                        // needs from that neighbour's fire, raised to this building's normative
                        // limit as in the report.
                        if (Math.Max(distance, NormativeDistanceLimit) > item.ActualDistance) return true;
                    }
                    else return null;
                }
                // Reached only when every neighbour had an entry and none was too close.
                return false;
            }
        }
        /// <summary>
        /// The reverse check: the distance each neighbour needs from this building's fire, raised
        /// to that neighbour's normative limit. It returns null if any neighbour has no entry for
        /// this building, and false when there are no neighbours.
        /// </summary>
        public virtual bool? IsDanger
        {
            get
            {
                foreach (Neighbour item in getChildsCast<Neighbour>())
                {
                    // A missing entry means the pair has not been calculated since the last Reset,
                    // so the result is unknown rather than safe.
                    if (!item.DangerouslessDistance.TryGetValue(this, out double distance))
                        return null;
                    if (Math.Max(distance, item.NormativeDistanceLimit) > item.ActualDistance)
                        return true;
                }
                return false;
            }
        }
        #endregion
    }
}
