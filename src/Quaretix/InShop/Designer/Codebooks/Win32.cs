/*
 * Numeric Windows message identifiers for keyboard, system key, character and IME character
 * messages, named so handlers can compare incoming message numbers.
 */
namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Windows message numbers (winuser.h).
    /// </summary>
    public class Win32
    {
        public enum Msgs
        {
            WM_KEYDOWN = 0x0100,
            WM_CHAR = 0x0102,
            WM_SYSKEYDOWN = 0x0104,
            WM_SYSCHAR = 0x0106,
            WM_IME_CHAR = 0x0286
        }
    }
}
