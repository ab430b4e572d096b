using System.Collections.Generic;

namespace Game.Kitchen
{
    /// <summary>
    /// Maps a utensil id and its order number to a layout slot.
    /// Looks up a layout slot by utensil name and copy index.
    /// </summary>
    public interface ILayoutElementSorter
    {
        LayoutElement GetElementFor(string utensilId, int orderNumber);

        IEnumerable<string> AllUtensilsID();
    }
}
