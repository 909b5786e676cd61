/*
 * Describes a stretch of pixels along one image axis. It is either a 1-based Start plus a Length,
 * or an anchored Part plus a Length. Changes to Part, Length or Start raise ItemChanged unless
 * BeginInit has been called without a matching EndInit. Items sort by Start and then by End, and
 * Clone gives a shallow copy.
 */
using System;
using System.ComponentModel;

namespace NewUIControls
{
  public class NotResizedItem:ICloneable, IComparable<NotResizedItem>
  {
    ENotResizedPart _part;
    bool _isInit;
    
    public NotResizedItem(int start, int length):this(start, length, ENotResizedPart.Custom)
    {

    }

    /// <summary>
    /// Field initializers run before any constructor body, whatever their position in the class.
    /// The parameterless and Part constructors therefore keep Start = 1, and the parameterless one
    /// gives the range 1..1.
    /// </summary>
    int _start=1;
    int _length=1;

    public NotResizedItem(int start, int length, ENotResizedPart part)
    {
      _start = start;
      _length = length;

      _part = part;
    }

    public NotResizedItem()
    {
    }

    public NotResizedItem(int length, ENotResizedPart part)
    {
      _length = length;
      _part = part;
    }

    /// <summary>
    /// This is the 0-based start index; Start 3 gives 2.
    /// </summary>
    internal int StartSystem
    {
      get { return _start - 1; }
    }

    internal int EndSystem
    {
      // This is the 0-based last index. With Start 3 and Length 4, End is 6, so EndSystem is 5.
      get { return End - 1; }
    }

    [DefaultValue(ENotResizedPart.Custom)]
    [Category("Fast Definition")]
    [Description("Allows to define relative item, anchored to image important parts like Start, End and Middle. If you set Part, you should define Length. Start and End would be ignored.")]

    public ENotResizedPart Part
    {
      get { return _part; }
      set
      {
        if (_part == value)
        {
          // Assigning the current value raises no ItemChanged.
          return;
        }
        _part = value;
        OnItemChanged();
      }
    }

    [Category("Ranges")]
    [DefaultValue(1)]
    [Description("Size of item.")]
    public int Length
    {
      get { return _length; }
      set
      {
        if (_length == value)
        {
          return;
        }
        // The check runs only in this setter, and constructor arguments are stored as given.
        // Assigning the current value returns before the check is reached.
        if (value < 1)
        {
          throw new IndexOutOfRangeException("Length can't be less then 1");
        }
        _length = value;
        OnItemChanged();
      }
    }

    [Description("1-based left(start) position of item. E.g.: For first pixel in image with size 10, Start will be 1.")]
    [Category("Ranges")]
    [DefaultValue(1)]
    public int Start
    {
      get { return _start; }
      set
      {
        if (_start == value)
        {
          return;
        }

        // Start has no range check here.
        _start = value;
        OnItemChanged();
      }
    }

    [Description("1-based right position of item. E.g.: For last pixel in image with size 10, End will be 10.")]
    [Category("Ranges")]
    public int End
    {
      get
      {
        // End is inclusive. With Start 3 and Length 4, it is 3 + 4 − 1 = 6.
        return _start + _length - 1;
      }
    }

    internal bool IsInit
    {
      get { return _isInit; }
    }

    public event EventHandler ItemChanged;

    protected void OnItemChanged()
    {
      // The event is suppressed while IsInit is set. EndInit does not replay changes made during
      // that time.
      if (!IsInit && ItemChanged != null)
      {
        ItemChanged(this, EventArgs.Empty);
      }
    }

    internal void BeginInit()
    {
      // BeginInit and EndInit only set a flag, so calls do not nest. One EndInit re-enables events
      // after any number of BeginInit calls.
      _isInit = true;
    }

    internal void EndInit()
    {
      _isInit = false;
    }

    public object Clone()
    {
      // MemberwiseClone also copies the ItemChanged delegate field, so the clone starts with the
      // same subscribers.
      return MemberwiseClone();
    }

    /// <summary>
    /// Items are equal only when both Start and End match. Otherwise the lower Start sorts first.
    /// With equal Starts but different Ends, the lower End sorts first. A null
    /// argument compares as 0.
    /// </summary>
    public int CompareTo(NotResizedItem other)
    {
      if (other != null)
      {
        if (Start == other.Start && End == other.End)
        {
          return 0;
        }
        if (Start < other.Start || (Start == other.Start && End < other.End))
        {
          return -1;
        }
        return 1;
      }
      return 0;
    }
  }
}
