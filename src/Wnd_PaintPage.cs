/*
 * Builds a printable character sheet. The m_n13 button opens the name input dialog, and its result
 * seeds a random NPC. UpdateData fills labels, two StarofDavid charts and a closing verdict from
 * that NPC. Make then captures a screen region to a PNG and opens it in mspaint, printing it when
 * m_n32 is selected. UpdateData must run before Make, because Make reads npc for the file name.
 * Each sheet takes a serial number from mId, which is kept in PlayerPrefs under "MID" so numbering
 * continues across sessions.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using XiaWorld;
using XiaWorld.UI.InGame;

public class Wnd_PaintPage : Window
{
    private UI_Wnd_PaintPage UIInfo;
    private StarofDavid SoDObjUnder;
    private StarofDavid SoDObjNpc;

    public static Wnd_PaintPage Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_PaintPage>(); }
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_PaintPage.CreateInstance();
        contentPane = UIInfo;
        UIInfo.opaque = false;
        modal = true;
        UIInfo.m_n13.onClick.Add(delegate()
        {
            // The dialog callback passes its first two strings and the sex on as the NPC's name
            // parts; the third string is not used here.
            Wnd_InputNpc.Instance.Show(delegate(string s, string p, string n, g_emNpcSex sex)
            {
                UpdateData(s, p, sex);
                Make();
            });
        });


        // When no "MID" key is stored yet, numbering starts from 291000.
        mId = PlayerPrefs.GetInt("MID", 291000);
    }

    /// <summary>
    /// Saves the number right after each increment, so a later session does not reuse a serial.
    /// </summary>
    private void AddID()
    {
        mId++;
        PlayerPrefs.SetInt("MID", mId);
    }

    private void Make()
    {
        // Scales a 1024x721 region by screen width over a 1440 reference. For example, at a width
        // of 2880, rs is 2 and the capture is 2048x1442.
        Rect rect = new Rect(0, 0, 1024, 721);
        float rs = Screen.width / 1440.0f;
        rect.width *= rs;
        rect.height *= rs;

        rect.y = 0;
        KLog.Dbg("{0},{1},{2},{3}", rect.x, rect.y, rect.width, rect.height);
        // File name is the NPC name plus its sex; newline, NUL and tab are stripped, and so is
        // what the file system takes for a path separator or rejects in a name, so it stays one
        // file name.
        string fileName = this.npc.GetName() + this.npc.Sex;
        fileName = fileName.Replace("\n", string.Empty);
        fileName = fileName.Replace("\0", string.Empty);
        fileName = fileName.Replace("\t", string.Empty);
        fileName = string.Concat(fileName.Split(System.IO.Path.GetInvalidFileNameChars()));

        string path = "E:/";
        string[] args = System.Environment.GetCommandLineArgs();
        if (args != null && args.Length > 0)
        {
            path = args[0];
        }
        // The coroutine runs on GameWatch rather than on this window. The PNG name has no
        // directory, so the file lands in the process working directory.
        GameWatch.Instance.StartCoroutine(ScreenShoot(string.Format("{0}.png", fileName), rect));

    }

    private System.Collections.IEnumerator ScreenShoot(string filePath, Rect rect)
    {

        // m_n31 is hidden so it stays out of the captured image, and it is shown again at the end.
        UIInfo.m_n31.visible = false;
        // ReadPixels must wait until rendering of the frame is finished, or it would read an
        // incomplete back buffer.
        yield return new WaitForEndOfFrame();
        {
            Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            tex.ReadPixels(rect, 0, 0);
            yield return 0;

            {
                byte[] imageBuffer = tex.EncodeToPNG();
                System.IO.File.WriteAllBytes(filePath, imageBuffer);
                Object.Destroy(tex);
                yield return new WaitForEndOfFrame();
                if (UIInfo.m_n32.selected)
                {
                    // The /pt switch makes mspaint print the file.
                    System.Diagnostics.Process.Start("mspaint.exe", string.Format(" /pt \"{0}\"", filePath));//打开画图并打印
                }else
                {
                    System.Diagnostics.Process.Start("mspaint.exe", string.Format(" \"{0}\"", filePath));//打开画图
                }
                UIInfo.m_n31.visible = true;
            }
        }
    }

    private void ShowSODUnder(GGraph gp, float[] values)
    {
        // The chart view is created once and reused; later calls only rewrap it and push new
        // values.
        if (SoDObjUnder == null)
        {
            SoDObjUnder = StarofDavid.NewView(new Color32(255, 142, 0, 200), 1.0f);
            SoDObjUnder.transform.localPosition = Vector3.zero;
            SoDObjUnder.transform.localScale = Vector3.one * 70.0f;
        }
        if (wrapperunder != null)
        {
            // wrapTarget is cleared before Dispose so that disposing the old wrapper does not take
            // the reused view with it.
            wrapperunder.wrapTarget = null;
            wrapperunder.Dispose();
        }

        wrapperunder = new GoWrapper(SoDObjUnder.gameObject);
        gp.SetNativeObject(wrapperunder);

        SoDObjUnder.UpdateData(values);


    }



    private GoWrapper wrapperunder;
    private GoWrapper wrappernpc;
    private void ShowSODNpc(GGraph gp, float[] values)
    {
        // Null values hide the NPC chart and leave its current wrapper in place.
        if (values == null)
        {
            if (SoDObjNpc != null)
            {
                SoDObjNpc.gameObject.SetActive(false);
            }
            return;
        }
        if (SoDObjNpc == null)
        {
            SoDObjNpc = StarofDavid.NewView(new Color32(112, 201, 202, 170), 1.0f);
            SoDObjNpc.transform.localPosition = Vector3.zero;
            SoDObjNpc.transform.localScale = Vector3.one * 70.0f;
        }
        if (wrappernpc != null)
        {
            wrappernpc.wrapTarget = null;
            wrappernpc.Dispose();
        }
        SoDObjNpc.gameObject.SetActive(true);
        wrappernpc = new GoWrapper(SoDObjNpc.gameObject);
        gp.SetNativeObject(wrappernpc);

        SoDObjNpc.UpdateData(values);
    }


    private Npc npc;
    private int mId;
    /// <summary>
    /// Removes the previous NPC and rolls a new one from a hash of the name parts plus sex. Within
    /// a run, the same inputs give the same seed.
    /// </summary>
    private void UpdateData(string f, string l, g_emNpcSex sex)
    {
        if (npc != null)
        {
            ThingMgr.Instance.RemoveThing(npc, false, false);
        }
        
        string seedText = f + l+ sex;
        seedText = seedText.Replace("\n", string.Empty);
        seedText = seedText.Replace("\0", string.Empty);
        seedText = seedText.Replace("\t", string.Empty);
        npc = NpcRandomMechine.RandomNpc("Human", sex, seedText.GetHashCode(), null, f, l,true);
        if (npc != null)
        {           
            // Each of the five base properties gets a +2 addition before anything is displayed.
            npc.PropertyMgr.BaseData.AddAddion(g_emNpcBasePropertyType.Perception, 2.0f, 0);
            npc.PropertyMgr.BaseData.AddAddion(g_emNpcBasePropertyType.Physique, 2.0f, 0);
            npc.PropertyMgr.BaseData.AddAddion(g_emNpcBasePropertyType.Charisma, 2.0f, 0);
            npc.PropertyMgr.BaseData.AddAddion(g_emNpcBasePropertyType.Intelligence, 2.0f, 0);
            npc.PropertyMgr.BaseData.AddAddion(g_emNpcBasePropertyType.Luck, 2.0f, 0);
            UIInfo.m_name.text = npc.GetName();
            UIInfo.m_sex.text = string.Format("人类({0})", npc.Sex == g_emNpcSex.Female? "女性" : "男性");
            UIInfo.m_age.text = string.Format("{0:N0}岁(寿元:???)", npc.Age);
            UIInfo.m_n5.text = string.Format("[color=##FFF92B][{1}][/color]{0}", GameDefine.GetFixedStory(npc, npc.PropertyMgr.BackStory[0].Desc), npc.PropertyMgr.BackStory[0].Name);
            // Only the second backstory may be missing; the first is indexed without a null check.
            if (npc.PropertyMgr.BackStory[1] == null)
            {
                UIInfo.m_n7.text = "年龄尚小,暂无历世记录。";
            }
            else
            {
                UIInfo.m_n7.text = string.Format("[color=##FFF92B][{1}][/color]{0}", GameDefine.GetFixedStory(npc, npc.PropertyMgr.BackStory[1].Desc), npc.PropertyMgr.BackStory[1].Name);
            }
            
            // Guarantees at least one feature for the feature list.
            if (npc.PropertyMgr.FeatureList.Count == 0)
            {
                NpcFeatureDef feature = NpcMgr.Instance.FeatureMgr.GetRandomFeature();
                npc.PropertyMgr.AddFeature(feature);
            }




            UIInfo.m_n4.RemoveChildrenToPool();
            int i = 0;
            foreach (NpcFeatureDef feature in npc.PropertyMgr.FeatureList)
            {
                ++i;
                // i is incremented before the check, so at most four features get labels.
                if (i == 5)
                {
                    break;
                }
                GLabel label = UIInfo.m_n4.AddItemFromPool().asLabel;
                label.title = feature.DisplayName;
            }

            var gongNames = PracticeMgr.Instance.GetAllGongName();
            // The technique is picked at random, independent of the seed.
            GongDef gong = PracticeMgr.Instance.GetGongDef(gongNames[World.RandomRange(0, gongNames.Count)]);
            float efficiency = NpcPractice.GetFiveBaseEfficiency(gong, this.npc);
             UIInfo.m_n8.text =gong.DisplayName;
            UIInfo.m_n9.text = gong.Desc;

            float[] values = new float[6];
            int[] basevalues = gong.GetFiveBaseNeed();
            // Needs of -1 become a 0.1 floor; any other need is divided by 10, so a need of 7
            // plots at 0.7. Slot 5 has no need and is fixed at 0.1.
            for (int j = 0; j < basevalues.Length; j++)
            {
                if(basevalues[j] == -1)
                {
                    values[j] = 0.1f;
                }
                else
                {
                    values[j] = basevalues[j] / 10.0f;
                }
            }
            values[5] = 0.1f;
            ShowSODUnder(UIInfo.m_f1, values);

            
            // Indices 0 to 4 are cast directly to g_emNpcBasePropertyType. Potential is scaled by
            // 15/100, so a potential of 4 plots at 0.6.
            for (int j = 0; j < 5; j++)
            {
                float baseValue =npc.PropertyMgr.BaseData.GetValue((g_emNpcBasePropertyType)j);
                values[j] = baseValue / 10.0f;
            }
            float scaledPotential = npc.PropertyMgr.Practice.Potential * 15;
            values[5] = scaledPotential / 100.0f;
            ShowSODNpc(UIInfo.m_f2, values);

            List<Vector2> list = new List<Vector2>();
            list.Add(new Vector2(0, this.npc.PropertyMgr.Perception));
            list.Add(new Vector2(1, this.npc.PropertyMgr.Physique));
            list.Add(new Vector2(2, this.npc.PropertyMgr.Charisma));
            list.Add(new Vector2(3, this.npc.PropertyMgr.Intelligence));
            list.Add(new Vector2(4, this.npc.PropertyMgr.Luck));
            // Sorted ascending, list[0].x becomes the index of the lowest attribute, and that
            // index picks the DescA phrase. Ties have no fixed order.
            list.Sort(delegate(Vector2 a, Vector2 b)
            {
                return a.y.CompareTo(b.y);
            });
            UIInfo.m_n10.text = string.Format("{0:P0}", efficiency);
            UIInfo.m_n12.text = string.Format("此子虽{0}。今日既于此会，合归天意，当入太一门下，受《{1}》传承。修行多难，望秉持本心，仙路顺遂，今生脱劫。", DescA[(int)list[0].x], gong.DisplayName);
            // The serial is shown first and incremented afterwards, so this sheet carries the
            // current value.
            UIInfo.m_n35.text = GetBigNum(mId);
            AddID();
        }
    }
    string GetBigNum(int i)
    {
        // Pads mId to seven digits and converts each digit through GameUlt.Num2BigString. For
        // example, 291000 becomes "0291000", which yields seven converted characters.
        string digits = string.Format("{0:D7}", mId);
        string rs = string.Empty;
        foreach (var digit in digits)
        {
            rs += GameUlt.Num2BigString(int.Parse(digit.ToString()));
        }
        return rs;
    }
    /// <summary>
    /// The five phrases follow the order of the five sorted attributes: Perception, Physique,
    /// Charisma, Intelligence, Luck.
    /// </summary>
    static string[] DescA = new string[] { "神识不甚通明，然而却身具仙缘", "根骨不甚稳固，然而却身具仙缘", "魅力不甚夺目，然而却身具仙缘", "悟性不甚出众，然而却身具仙缘", "机缘不甚充足，然而却有宿慧加身" };

    private Texture2D CaptureScreenshot2(Rect r)
    {
        // Renders the FairyGUI stage camera into a temporary RenderTexture and reads r from it.
        // The camera target and the active texture are reset afterwards so normal rendering
        // resumes.
        RenderTexture rt = new RenderTexture((int)r.width, (int)r.height, 0);
        
        FairyGUI.Stage stage = FairyGUI.Stage.inst;
        var camera = stage.GetRenderCamera();
        camera.targetTexture = rt;
        camera.Render();
        RenderTexture.active = rt;

        Texture2D screenshot = new Texture2D((int)r.width, (int)r.height, TextureFormat.RGB24, false);
        screenshot.ReadPixels(r, 0, 0);
        screenshot.Apply();

        camera.targetTexture = null;
        RenderTexture.active = null;
        Object.Destroy(rt);

        byte[] bytes = screenshot.EncodeToPNG();
        string filename = "E:/ScreenShot.png";
        System.IO.File.WriteAllBytes(filename, bytes);

        return screenshot;
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        // Unlocks the cursor, then hides the main game window and disables the map camera so only
        // this sheet is drawn.
        Cursor.lockState = CursorLockMode.None;
        LeftBottom();
        Wnd_GameMain.Instance.Hide();
        MapCamera.Instance.MainCamera.enabled = false;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnHide()
    {
    }
}
