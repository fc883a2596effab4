/*
 * Loads the InGame UI package and tells FairyGUI which C# class to create for each of its
 * components, matched by the component's URL. After BindAll, FairyGUI builds these components as
 * the registered classes instead of its plain base objects, so it has to run before any of them is
 * created.
 */
using FairyGUI;
using System;

namespace XiaWorld.UI.InGame
{
    /// <summary>
    /// Holds only the static registration entry point and keeps no state.
    /// </summary>
    public class InGameBinder
    {
        // Registers the binding classes of the package; the package text is read first, once.
        public static void BindAll()
        {
            UIPackage.AddPackage("UIData/InGame");
            // Each call ties one component URL to the class built for it; a component not listed
            // here is created as FairyGUI's default class for its kind.
            UIObjectFactory.SetPackageItemExtension(UI_Frame.URL, typeof(UI_Frame));
            UIObjectFactory.SetPackageItemExtension(UI_InputLabel.URL, typeof(UI_InputLabel));
            UIObjectFactory.SetPackageItemExtension(UI_LoadLable.URL, typeof(UI_LoadLable));
            UIObjectFactory.SetPackageItemExtension(UI_GameMenu.URL, typeof(UI_GameMenu));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_PaintPage.URL, typeof(UI_Wnd_PaintPage));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_Save.URL, typeof(UI_Wnd_Save));
            UIObjectFactory.SetPackageItemExtension(UI_WindowTeachMask.URL, typeof(UI_WindowTeachMask));
            UIObjectFactory.SetPackageItemExtension(UI_ThingHUD.URL, typeof(UI_ThingHUD));
            UIObjectFactory.SetPackageItemExtension(UI_Tip_Mouse.URL, typeof(UI_Tip_Mouse));
            UIObjectFactory.SetPackageItemExtension(UI_WindowShowPic.URL, typeof(UI_WindowShowPic));
            UIObjectFactory.SetPackageItemExtension(UI_NormlSelectItem.URL, typeof(UI_NormlSelectItem));
            UIObjectFactory.SetPackageItemExtension(UI_Element.URL, typeof(UI_Element));
            UIObjectFactory.SetPackageItemExtension(UI_NpcWorkCheckList.URL, typeof(UI_NpcWorkCheckList));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_Message.URL, typeof(UI_Wnd_Message));
            // Windows and small widgets are registered the same way; the URL alone decides which
            // class FairyGUI creates.
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_GameMain.URL, typeof(UI_Wnd_GameMain));
            UIObjectFactory.SetPackageItemExtension(UI_ThingInfo.URL, typeof(UI_ThingInfo));
            UIObjectFactory.SetPackageItemExtension(UI_MainList.URL, typeof(UI_MainList));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_GameStartDesc.URL, typeof(UI_Wnd_GameStartDesc));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_Select.URL, typeof(UI_Wnd_Select));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_InputNpc.URL, typeof(UI_Wnd_InputNpc));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_Setting.URL, typeof(UI_Wnd_Setting));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_Bug.URL, typeof(UI_Wnd_Bug));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_BuildingProduce.URL, typeof(UI_Wnd_BuildingProduce));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_TalkPanel.URL, typeof(UI_Wnd_TalkPanel));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_Teach.URL, typeof(UI_Wnd_Teach));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_Arrow.URL, typeof(UI_Wnd_Arrow));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_NpcInfo.URL, typeof(UI_Wnd_NpcInfo));
            UIObjectFactory.SetPackageItemExtension(UI_Wnd_NpcWork.URL, typeof(UI_Wnd_NpcWork));
        }
    }
}
