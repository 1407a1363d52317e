public static class SettingDefinition
{
    // Settings from 1 to 10000 is saved in server db with queue-pool method. 
    // Settings above 100000 is saved locally
    public const int SETTING_EQUIP_DISPLAY = 1;
};
