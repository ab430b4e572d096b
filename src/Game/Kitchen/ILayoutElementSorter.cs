using System.Collections.Generic;

namespace Game.Kitchen
{
    /// <summary>
    /// Looks up a layout slot by utensil name and copy index.
    /// </summary>
    public interface ILayoutElementSorter
    {
        LayoutElement GetElementFor(string utensilId, int orderNumber);

        IEnumerable<string> AllUtensilsID();
    }
}
