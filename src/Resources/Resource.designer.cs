namespace com.dorronex
{
  public partial class Resource
  {
    public partial class Drawable
    {
      public const int Icon = 0x7f020000;
    }

    public partial class Layout
    {
      public const int NotificationView = 0x7f030000;
    }

    public partial class Id
    {
      public const int notification_image = 0x7f040000;
      public const int notification_text = 0x7f040001;
    }
  }
}
