// Stands in for DevExpress.Skins.SkinManager: forms keep the standard Windows Forms look.
namespace DevExpress.Skins
{
    public static class SkinManager
    {
        public static void EnableFormSkins()
        {
        }
    }
}
