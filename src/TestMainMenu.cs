/*
 * Drives the main menu scene. It sets the FairyGUI default font in Awake, before any UI is built,
 * then loads the InGame package, starts background music and shows the main menu window.
 */
using FairyGUI;
using rail;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;




public class TestMainMenu : MonoBehaviour
{

    private List<string> saves = new List<string>();
    private List<string> replays = new List<string>();


    void Awake()
    {
        UpdateFont();
    }

    void Start()
    {
        UIPackage.AddPackage("UIData/InGame");
        GameWatch.Instance.NormalBegin = true;
        GameWatch.Instance.PlayUnder2("bgm2");
        Wnd_MainMenu.Show();
    }


    private void UpdateFont()
    {
        // An existing font.txt names the font, and an empty file leaves the current default. Only
        // a missing file sets the fixed fallback name.
        string strPath = GFileUtil.LocateFile("Settings/font.txt");
        if (File.Exists(strPath))
        {
            string font = GFileUtil.ReadTXT(strPath);
            if (!string.IsNullOrEmpty(font))
                UIConfig.defaultFont = font;
        }
        else
        {
            UIConfig.defaultFont = "Microsoft YaHei";
        }
    }

    private void ShowMenu()
    {
       
    }
}
