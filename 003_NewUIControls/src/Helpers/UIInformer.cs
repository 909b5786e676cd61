/*
 * Holds one process-wide IsSuspendLayout flag on a lazily created singleton. Anyone can read the
 * flag through the static property, but only this assembly can change it.
 */
namespace NewUIControls.Helpers
{
  public class UIInformer
  {
    bool _isSuspendLayout;
    static UIInformer _instance;
    static readonly object _lockObject = new object();
    readonly object _syncObject = new object();

    UIInformer()
    {
    }

    static UIInformer Instance
    {
      get
      {
        // The shared lock makes concurrent first reads create only one instance.
        lock (_lockObject)
        {
          if (_instance == null)
          {
            _instance = new UIInformer();
          }

          return _instance;
        }
      }
    }

    public static bool IsSuspendLayout
    {
      get
      {
        // The getter reads the flag without taking _syncObject.
        return Instance._isSuspendLayout;
      }
      internal set
      {
        lock (Instance._syncObject)
        {
          Instance._isSuspendLayout = value;
        }
      }
    }
  }
}
