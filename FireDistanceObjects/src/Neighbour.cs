/*
 * Models a neighbouring building placed under a parent building. It stores the actual distance to
 * that parent, keeps its property labels in step with the parent's name, and writes a LaTeX report
 * section on the heat flux from a fire in itself. Calculate picks the flame height and width by
 * construction class and stores their halves in _h and _w. It then evaluates the flux at fixed
 * distances, renders the curve through HeatFlowChart into a temporary PNG and adds it as a figure.
 * IsInDanger and IsDanger compare the actual distance with the safe-distance tables of this object
 * and of its parent, and ImageName turns the two results into a tree icon.
 */
using System;
using System.Linq;
using telrara.Buses;
using telrara.Common;
using telrara.Objects;
using FireDistance.BaseClasses;
using LaTeX;
using telrara.Properties;

namespace FireDistance.Objects
{
    /// <summary>
    /// Класс, описывающий смежный объект.
    /// </summary>
    public class Neighbour : Building, INeighbour
    {
        /// <summary>
        /// The actual distance defaults to 8 m until edited. The property registered in initialize
        /// binds to this field by name and accepts no value below 1.
        /// </summary>
        protected double _ActualDistance = 8;

        /// <summary>
        /// Установка основных параметров.
        /// </summary>
        public override void initialize()
        {
            base.initialize();

            addProperty(new CDoubleProperty("ActualDistance", this, nameof(_ActualDistance)) { Category = "20_Calc", DisplayName = "Фактическое расстояние до здания ...", WidthEditField = 150, isAffectsTheResult = true, Format = "{0:0.##}", MeasureUnit = Resources.muMeter, MinValue = 1, });

            // This must run after addProperty, because UpdatePropertiesCondition reads the
            // ActualDistance property without a null check.
            UpdatePropertiesCondition(false);
        }

        public override string getDefaultName() => Resources.Neighbour;

        /// <summary>
        /// Имя картинки для показа в дереве (в зависимости от принадлежности к опасности)
        /// </summary>
        public override string ImageName
        {
            get
            {
                // Both flags must be known to pick a coloured icon. If either is null, the neutral
                // icon is shown; otherwise danger in either direction gives the danger icon.
                var inDanger = IsInDanger;
                var isDanger = IsDanger;
                if (inDanger.HasValue && isDanger.HasValue)
                {
                    return (inDanger.Value || isDanger.Value) ? "NeighbourInDanger.png" : "NeighbourInSafe.png";
                }
                return "Neighbour.png";
            }
        }

        /// <summary>
        /// Приведение к классу Building
        /// </summary>
        /// <param name="obj">Объект, который можно привести к типу IBuilding</param>
        /// <returns>null, если не получилось привести</returns>
        public override IObject castToParent(IObject obj)
        {
            // If the candidate parent is itself a neighbour, its own parent building is returned
            // instead, so a neighbour placed under another neighbour resolves to the building
            // above it. The result is null when obj is null.
            var building = obj?.getObject<IBuilding>();
            if (building is INeighbour)
                building = building.getParent()?.getObject<IBuilding>();
            return building;
        }

        /// <summary>
        /// Фактическое расстояние до объекта
        /// </summary>
        public double ActualDistance => _ActualDistance;

        /// <summary>
        /// Метод отвечает за обновление видимости переменных и надписей.
        /// </summary>
        /// <param name="bWithChilds">Флаг учета иерархии объектов</param>
        public override void UpdatePropertiesCondition(bool bWithChilds = false)
        {
            // The labels contain the parent's name, so they are rewritten only when the parent is
            // a Building; otherwise they keep their previous text.
            if (this._parent is Building building)
            {
                // The wall length input matters only for classes C2 and C3, where flame width
                // equals the wall length.
                var conditionForWallWidth = ConstructionClass == ConstructionClass.C2 || ConstructionClass == ConstructionClass.C3;

                // WallWidth may be absent, hence the null check; ActualDistance is always added in
                // initialize.
                var propWallWith = getProperty("WallWidth");

                if (propWallWith != null)
                {
                    propWallWith.IsVisible = conditionForWallWidth;
                    propWallWith.DisplayName = $"Длина стены, обращенной к зданию «{building.Name}»";
                }

                getProperty("ActualDistance").DisplayName = $"Фактическое расстояние до здания «{_parent.Name}»";
            }

            base.UpdatePropertiesCondition(bWithChilds);
        }

        public override void afterSetParent()
        {
            base.afterSetParent();
            // This is re-run after reparenting because the label texts depend on the new parent's
            // name.
            UpdatePropertiesCondition(false);
        }

        public override void Calculate()
        {
            // When IsNoFire is set, only a note follows this heading. No flame size, curve or
            // figure is produced, and _FlameHeight, _h and _w keep their previous values.
            _latex.AddSubSection($"Тепловой поток при пожаре в здании «{Name.ToLatexValidString()}»");

            if (IsNoFire)
            {
                _latex.AddParagraph($"В рассматриваемой стене здания «{Name.ToLatexValidString()}» нет оконных проемов, поэтому сценарий пожара не рассматривается.");
                return;
            }
            
            string heightLatex, heightMeter;

            if (ConstructionClass == ConstructionClass.C0 || ConstructionClass == ConstructionClass.C1)
            {
                if (IsHaveWallsG2G4 || !IsHaveInterfloorGap)
                {
                    _latex.AddParagraph($"При наличии наружной отделки, облицовки стен из материалов группы горючести Г2-Г4, а также для стен с оконными проемами без междуэтажных поясов или с поясами шириной менее 1,2~м, высота пламени принимается от низа оконных проемов до верха покрытия здания (но не более 10~м).");
                    _latex.AddParagraph($"Высота от низа оконных проемов до верха покрытия здания:");

                    // Height minus the window bottom: Height 15 m and WindowsLowLevel 3 m give 12
                    // m. The equation below prints this uncapped 12 m, and only afterwards is the
                    // value cut to 10 m.
                    _FlameHeight = Height - WindowsLowLevel;
                    FlameHeight.StrF(out heightLatex, out heightMeter);
                    _latex.AddEquation($"L = {this.Str(nameof(Height))} - {this.Str(nameof(WindowsLowLevel))} = {heightMeter}");

                    if (_FlameHeight > 10)
                        _FlameHeight = 10;

                    // The value is formatted again after the cap, so heightLatex, used later in
                    // the h_1 line, holds the capped value.
                    FlameHeight.StrF(out heightLatex, out heightMeter);
                    _latex.AddParagraph($"Высота пламени составляет: $h_{{пл.}} = {heightMeter}$.");
                }
                else
                {
                    _latex.AddParagraph($"Высота пламени для зданий, сооружений I-IV степеней огнестойкости, класса конструктивной пожарной опасности С0 и С1 принимается равной удвоенной высоте оконных проемов:");
                    // No 10 m cap applies in this branch: a WindowsHeight of 1.5 m gives 3 m.
                    _FlameHeight = WindowsHeight * 2;
                    FlameHeight.StrF(out heightLatex, out heightMeter);
                    _latex.AddEquation($"h_{{пл.}} = {this.Str(nameof(WindowsHeight))} \\cdot 2 = {heightMeter}.");
                }
            }
            else if(ConstructionClass == ConstructionClass.C2 || ConstructionClass == ConstructionClass.C3)
            {
                _latex.AddParagraph($"Для зданий и сооружений IV степени огнестойкости класса С2-С3 и V степени огнестойкости высота принимается равной высоте здания до верха покрытия или конька крыши (но не более 10~м).");
                _latex.AddParagraph($"Высота здания: $h_{{зд.}} = {this.StrF(nameof(Height))}$.");

                // The same 10 m cap, written as Math.Min: Height 12 m gives 10 m, and Height 7 m
                // gives 7 m.
                _FlameHeight = Math.Min(10, Height);
                FlameHeight.StrF(out heightLatex, out heightMeter);
                _latex.AddParagraph($"Высота пламени составляет: $h_{{пл.}} = {heightMeter}$.");
            }
            else
            {
                // Only classes C0, C1, C2 and C3 are handled; any other class aborts the
                // calculation.
                throw new ArgumentException();
            }

            // Half the flame height is h_1 in the printed formula; for example, 10 m gives 5 m.
            _h = _FlameHeight / 2;
            h.StrF(out string heightHalfLatex, out string heightHalfMeter);

            string widthLatex, widthMeter;
            if (ConstructionClass == ConstructionClass.C0 || ConstructionClass == ConstructionClass.C1)
            {
                _latex.AddParagraph($"Длина поверхности пламени для зданий, сооружений I-IV степеней огнестойкости, класса конструктивной пожарной опасности С0 и С1 принимается равной сумме горизонтальных размеров окон в помещениях пожара (без учета простенков между окнами):");

                if (WindowsWidthCalcMethod == WindowsWidthCalcMethod.ByWindowsCount)
                {
                    // Window widths are summed by count: 4 windows of 1.5 m give a flame width of
                    // 6 m.
                    _FlameWidth = WindowsCount * OneWindowWidth;
                    FlameWidth.StrF(out widthLatex, out widthMeter);
                    _latex.AddEquation($"w_{{пл.}} = {this.Str(nameof(WindowsCount))} \\cdot {this.Str(nameof(OneWindowWidth))} = {widthMeter}.");
                }
                else
                {
                    // Otherwise the total window width entered directly is used unchanged.
                    _FlameWidth = WindowsWidth;
                    FlameWidth.StrF(out widthLatex, out widthMeter);
                    _latex.AddEquation($"w_{{пл.}} = {widthMeter}.");
                }
            }
            else if (ConstructionClass == ConstructionClass.C2 || ConstructionClass == ConstructionClass.C3)
            {
                _latex.AddParagraph($"Для зданий и сооружений IV степени огнестойкости класса С2-С3 и V степени огнестойкости длина пламени принимается равной длине стены здания, обращенной к соседнему объекту.");
                _latex.AddParagraph($"Длина стены, обращенной к зданию «{_parent.Name.ToLatexValidString()}»: ${this.StrF(nameof(WallWidth))}$.");

                // The flame width equals the length of the wall facing the parent, which
                // UpdatePropertiesCondition shows as an input only for C2 and C3.
                _FlameWidth = WallWidth;
                FlameWidth.StrF(out widthLatex, out widthMeter);
            }
            else
            {
                throw new ArgumentException();
            }

            // Half the flame width is w_1 in the formula; for example, 6 m gives 3 m.
            _w = _FlameWidth / 2;
            w.StrF(out string widthHalfLatex, out string widthHalfMeter);

            _latex.AddParagraph($"Зависимость теплового потока от расстояния представлена отношением:");
            // Doubled braces are literal LaTeX braces in the interpolated string. The second
            // equation below uses single braces to insert the formatted half-sizes.
            _latex.AddEquation($"q_{{пад.}}(r) = 94 \\cdot 4 \\cdot \\left[ \\frac{{1}}{{2 \\pi}} \\cdot \\left( \\frac{{w_1}}{{\\sqrt{{w_1^2 + r^2}}}} \\arctan \\frac{{h_1}}{{\\sqrt{{w_1^2 + r^2}}}} + \\frac{{h_1}}{{\\sqrt{{h_1^2 + r^2}}}} \\arctan \\frac{{w_1}}{{\\sqrt{{h_1^2 + r^2}}}} \\right) \\right],");
            _latex.AddParagraph($"где $h_1 = h_{{пл.}} / 2 = {heightLatex} / 2 = {heightHalfMeter}$; $w_1 = w_{{пл.}} / 2 = {widthLatex} / 2 = {widthHalfMeter}$ (рис.~А.3.2~СП~4):");
            _latex.AddEquation($"q_{{пад.}}(r) = 94 \\cdot 4 \\cdot \\left[ \\frac{{1}}{{2 \\pi}} \\cdot \\left( \\frac{{{widthHalfLatex}}}{{\\sqrt{{{widthHalfLatex}^2 + r^2}}}} \\arctan \\frac{{{heightHalfLatex}}}{{\\sqrt{{{widthHalfLatex}^2 + r^2}}}} + \\frac{{{heightHalfLatex}}}{{\\sqrt{{{heightHalfLatex}^2 + r^2}}}} \\arctan \\frac{{{widthHalfLatex}}}{{\\sqrt{{{heightHalfLatex}^2 + r^2}}}} \\right) \\right].");

            _latex.AddParagraph($"Результаты расчета теплового потока представлены ниже.");

            // Twelve fixed distances run from 3 m to 25 m. Select is lazy, so GetQ runs for each
            // distance only when RenderChart enumerates the sequence.
            var points = new[] { 3, 4, 5, 6, 7, 8, 10, 12, 14, 17, 20, 25 }.Select((r) => new Tuple<double, double>(r, GetQ(r)));
            HeatFlowChart chart = new HeatFlowChart();
            // The X axis runs from 0 to 25, so its right edge matches the largest sample distance.
            // No markers are passed, so no paint callback is attached.
            chart.RenderChart(points, 0, 25);
            // The PNG is written under a temporary file name, and that same path is passed to
            // AddFigure.
            var imageFileName = TempFilesBus.GetTempFileName();
            chart.SaveToPng(imageFileName);

            _latex.AddFigure($"Зависимость теплового потока при пожаре в здании «{Name.ToLatexValidString()}» от расстояния до облучаемого объекта", imageFileName);
        }

        /// <summary>
        /// Находится ли объект в опасности от пожара в родительском здании
        /// </summary>
        public override bool? IsInDanger
        {
            get
            {
                // An empty table gives an unknown result (null) rather than false, and ImageName
                // then shows the neutral icon.
                if (!DangerouslessDistance.Any())
                    return null;

                var parentBuilding = _parent as IBuilding;
                // The object is in danger when the safe distance required for a fire in the parent,
                // raised to this object's normative limit as in the report, exceeds the actual
                // distance.
                if (DangerouslessDistance.TryGetValue(parentBuilding, out double distance))
                    return Math.Max(distance, NormativeDistanceLimit) > ActualDistance;

                return null;
            }
        }

        /// <summary>
        /// Представляет ли объект опасность для родительского здания
        /// </summary>
        public override bool? IsDanger
        {
            get
            {
                // The reverse check: the parent's table holds the distance required for a fire in
                // this neighbour, raised to the parent's normative limit as in the report; the cast
                // assumes the parent is a Building.
                var parentBuilding = _parent as Building;
                // If the parent's table has no entry for this neighbour, the result stays unknown
                // and ImageName falls back to the neutral icon.
                if (!parentBuilding.DangerouslessDistance.TryGetValue(this, out double distance))
                    return null;

                return Math.Max(distance, parentBuilding.NormativeDistanceLimit) > ActualDistance;
            }
        }
    }
}
