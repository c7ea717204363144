/*
 * Objects that can be reset, recalculated and rendered as LaTeX.
 */
using telrara.Objects;
using System;

namespace FireDistance.BaseClasses
{
    public interface IReportingObject : IObject, ICloneable
    {
        void Reset();
        void Calculate();

        string LatexCode { get; }
    }
}
