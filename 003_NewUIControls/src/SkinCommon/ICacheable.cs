/*
 * Lets an object report, read-only, whether it uses a cache.
 */
using System.Windows.Forms;

namespace NewUIControls.SkinCommon
{
    public interface ICacheable
    {
        bool IsUseCache { get; }
    }
}
