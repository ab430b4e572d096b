using System.Collections.Generic;

namespace Game.Kitchen
{
    /// <summary>
    /// Maps a utensil id and its order number to a layout slot.
    /// </summary>
    public interface ILayoutElementSorter
    {
        LayoutElement GetElementFor(string utensilId, int orderNumber);
        IEnumerable<string> AllUtensilsID();
    }
}
