/*
 * Registered with the view model locator; nothing uses a member of it yet.
 */
namespace VideoEditor.Helper
{
    public class ProductHandler
    {
    }
}
