/*
 * Supplies a fixed version string "0.0.0" and an empty Gaid through static getters.
 */
using System;

public class AppSetting
{
    public AppSetting()
    {
    }

    public static string AppVersion
    {
        get 
        {
            
            return "0.0.0";
        }
    }

    public static string Gaid 
    {
        get 
        {

            return String.Empty;
        }
    }
}
