/*
 * Offers a modal save dialog that lists existing manual saves newest first. A save can be
 * overwritten after confirmation or deleted from the list. The game is paused while the dialog is
 * open, and the pause flag makes sure the game is paused once and resumed once on hide.
 */
using System.Collections.Generic;
using System.IO;
using FairyGUI;
using XiaWorld;
using XiaWorld.UI.InGame;
using Object = UnityEngine.Object;

public class Wnd_Save : Window
{

    private UI_Wnd_Save UIInfo;
    private bool pause;
    
    /// <summary>
    /// Holds the names listed by UpdateSaveFile, without extension. Overwrite detection and
    /// deletion keep it in step with the list.
    /// </summary>
    private List<string> names = new List<string>();
    public Wnd_Save()
    {

    }

    public static Wnd_Save Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_Save>(); }
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_Save.CreateInstance();
        contentPane = UIInfo;
        UIInfo.opaque = false;
        modal = true;

        closeButton = UIInfo.m_frame.m_n5;
        // Allows only names of at least one character that contain none of \ / : * ? " < > | or a
        // comma.
        UIInfo.m_input.m_title.restrict = "^[^\\\\/:*?\"<>|,]+$";
        UIInfo.m_n3.onClick.Add(delegate()
        {
            string name = UIInfo.m_input.text;
            name = name.Trim();
            // The sensitive-word check runs before the empty check. A trimmed name that matches an
            // existing save asks for confirmation, and only the reply "1" saves.
            if (GameUlt.WordCheck(name))
            {
                Wnd_Message.Show("文中含有敏感词汇，请斟酌后重书。");
                return;
            }
            if (string.IsNullOrEmpty(name))
            {
                Wnd_Message.Show("请输入存档名");
                return;
            }
            if (names.Contains(name))
            {
                Wnd_Message.Show(string.Format("确定要覆盖存档{0}吗？", name),
                      MessageType.ConfirmCancel,
                      delegate (string rs)
                      {
                          if (rs == "1")
                          {
                              MainManager.Instance.DoSave(name);
                          }
                      }, 
                      true,
                      "存档");
            }
            else
            {
                MainManager.Instance.DoSave(name);
            }
        });
    }

    private void OnClickDel(EventContext context)
    {
        // The row's data holds the bare save name set in UpdateSaveFile. The file is deleted only
        // on reply "1", and only then are the name and the row removed.
        GComponent line = ((GObject)context.sender).parent;
        string file = (string)line.data;
        string filePath = GFileUtil.LocateFile(string.Format("/saves/{0}.save", file));
        
        Wnd_Message.Show(string.Format("确定要删除存档{0}吗？这将不可逆转。", file),
            MessageType.ConfirmCancel,
            delegate(string rs)
            {
                if (rs == "1")
                {
                    File.Delete(filePath);
                    names.Remove(file);
                    UIInfo.m_n2.RemoveChild(line);
                }
            },
            true);
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        Center();
        // The default name is a timestamp with underscores in the time part, since colons are
        // rejected by the input restriction.
        string deftime = System.DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss");
        UIInfo.m_input.text = deftime;
        UpdateSaveFile();
        // The pause flag keeps repeated shows from pausing again, and OnHide uses it to resume
        // exactly once.
        if (!pause)
        {
            MainManager.Instance.Pause(true);
            pause = true;
        }
    }
    
    private void UpdateSaveFile()
    {
        string savesPath = GFileUtil.LocateFile("saves");
        // When the saves folder is missing, the method returns before names or the list are
        // cleared.
        if (!Directory.Exists(savesPath))
        {
            return;
        }

        names.Clear();
        FileInfo[] fileInfos = new DirectoryInfo(GFileUtil.LocateFile("saves")).GetFiles("*.save", SearchOption.TopDirectoryOnly);
        List<FileInfo> fileList = new List<FileInfo>(fileInfos);
        fileList.Sort(delegate (FileInfo a, FileInfo b) {
            return b.LastWriteTime.CompareTo(a.LastWriteTime);
        });
        UIInfo.m_n2.RemoveChildrenToPool();
        foreach (FileInfo f in fileList)
        {
            // Removing the last five characters strips ".save". Names starting with AutoSave are
            // left out of the list.
            string file = f.Name.Remove(f.Name.Length - 5);
            if (file.StartsWith("AutoSave"))
            {
                continue;
            }
            UI_LoadLable item = UIInfo.m_n2.AddItemFromPool() as UI_LoadLable;
            item.title = file;
            item.data = file;
            item.tooltips = f.LastWriteTime.ToString();
            names.Add(file);
            item.onClick.Add(delegate ()
            {
                UIInfo.m_input.text = file;
            });
            item.m_n113.onClick.Add(OnClickDel);
        }

    }

    protected override void OnHide()
    {
        if (pause)
        {
            MainManager.Instance.Play(0, true);
            pause = false;          
        }
    }
}
