/*
 * Contract for an editor bound to one IProperty through a settable link.
 */
using telrara.Objects;

namespace telrara.Controls.PropertyEditors
{
    public interface IPropertyEditor
    {
        IProperty LinkedProperty { get; set; }
    }
}
