// Stands in for DevExpress.LookAndFeel.UserLookAndFeel: the skin name is only kept, nothing is drawn with it.
namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

        public string SkinName { get; set; }
    }
}
