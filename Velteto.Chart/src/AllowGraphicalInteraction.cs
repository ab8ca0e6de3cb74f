/*
 * Bit flags for allowed chart interactions; All = 1|2|4|8|16 = 31.
 */
namespace Velteto.Chart
{
    public enum AllowGraphicalInteraction
    {
        Add = 1,
        ChangeCursor = 2,
        Move = 4,
        Remove = 8,
        Select = 16,
        None = 0,
        All = 31
    }
}
