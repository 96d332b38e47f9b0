/*
 * Names the modes an inventory view can be in.
 */
namespace VELRALIX.CherryPokePrison.GameStateManagement
{
    public enum InventoryEnum
    {
        SelectItem,
        CombineItems,
        Buiding,
        ViewItem,
    }
}
