/*
 * Maps a visibility flag to an inline CSS display style, either block or none.
 */
namespace MitaLix.ClockWorksClientPortal.Entity.Common.Adapters
{
    public static class CssAdapter
    {
        public static string GetIsVisibleDisplayStyle(bool isVisible)
        {
            return isVisible ? "display: block;" : "display: none;";
        }
    }
}
