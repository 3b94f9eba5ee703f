/*
 * Default values for the title, COM port, three item labels, auto-save flag and the temp and
 * user-setting file names.
 */
namespace EldaZa.RALNOVEX.CS
{
    static class AppDefData
    {
        public const string Title = @"新規測定";
        public const string ComPort = @"COM1";
        public const string ItemName1 = @"項目1";
        public const string ItemName2 = @"項目2";
        public const string ItemName3 = @"項目3";

        public const string AutoSaveChecked = @"True";
        
        public const string TempFileName = @"TempData";
        public const string userSettingFileName = @"userSetting.xml";
    }
}
