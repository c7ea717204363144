/*
 * Building inputs: fire resistance degree I–V, construction class C0–C3 and wall materials,
 * together with the image, reporting and cloning contracts.
 */
using telrara.Objects;
using System;
using System.Collections.Generic;

namespace FireDistance.BaseClasses
{
    public enum FireResistance { I, II, III, IV, V }
    public enum ConstructionClass { C0, C1, C2, C3 }

    public interface IBuilding : IImagedObject, IReportingObject, IObject, ICloneable
    {
        FireResistance FireResistance { get; }
        ConstructionClass ConstructionClass { get; }
        IEnumerable<Material> WallMaterials { get; }
    }
}
