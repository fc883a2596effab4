/*
 * Loads prefabs from Resources, pools spawned objects, fetches HTTP text and builds NPC bodies out
 * of parts. Spawned objects are named "path|ex" and tagged CacheObject. Recycle and Destroy park
 * such objects under an inactive subroot kept per key below the _ObjCache root, and NewGameObject
 * and NewGameObjectAsync hand back a parked object before loading a new one. BuildNpcBodyAsync
 * runs BuildBody, which copies the base body renderers, tints mask textures, rebinds the other,
 * upper and lower parts to the humanscale bones through ChangePart, adds hair and hand parts, and
 * can finish with Combine, which merges skinned meshes and packs their textures into one atlas.
 * Async work runs as coroutines on this component, so results arrive through callbacks on later
 * frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using XiaWorld;

public class ResourceLoader : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static Destroy calls through it, so a live
    /// instance must exist while objects are destroyed that way.
    /// </summary>
    public static ResourceLoader Inst { get; private set; }

    /// <summary>
    /// Parent of every pool subroot. It is created in Start, so any call that creates a subroot
    /// needs Start to have run first; _Recycle_IM does nothing while it is null.
    /// </summary>
    GameObject cacheroot;
    /// <summary>
    /// Keys are "path|ex", the same text written into spawned objects' names, so recycling by
    /// obj.name finds the subroot for the same key. A renamed object ends up in a pool of its own.
    /// </summary>
    Dictionary<string, GameObject> cacheMap = new Dictionary<string, GameObject>();

    /// <summary>
    /// Body pieces with these names are tinted with the upper mask colours in BuildBody; every
    /// other piece uses the lower colours.
    /// </summary>
    List<string> UpPart = new List<string>() { "clothes", "Larms", "Rarms" };
    List<string> DownPart = new List<string>() { "Lfoot1", "Lfoot2", "Rfoot1", "Rfoot2", "Llegs", "Rlegs", "trousers" };

    private void Awake()
    {
        Inst = this;
    }

    void Start()
    {
        cacheroot = new GameObject("_ObjCache");
    }

    void OnDestroy()
    {
        Inst = null;
    }

    public void GetHTTPText(string url, Action<string> Callback)
    {
        StartCoroutine(_GetHTTPText(url, Callback));
    }

    IEnumerator _GetHTTPText(string url, Action<string> Callback)
    {
        // The callback receives the response text once the request finishes, on a later frame, and
        // is called without a null check.
        using var tr=new WWW(url);
        yield return tr;
        Callback(tr.text);
    }

    public void NewGameObjectAsync(string path, Action<GameObject> Callback, string ex = "")
    {

        GameObject subroot = null;
        // A pooled object is reused only when the key's subroot has a child. It is detached from
        // the inactive subroot and passed to the callback before this method returns, with no
        // coroutine started.
        if (cacheMap.TryGetValue(path + "|" + ex, out subroot))
        {
            if (subroot.transform.childCount > 0)
            {
                var rgo = subroot.transform.GetChild(0).gameObject;
                rgo.transform.SetParent(null);
                Callback?.Invoke(rgo);
                return;
            }
        }

        // A first request for a key registers an inactive subroot, so later recycles of this key
        // land there.
        if (subroot == null)
        {
            subroot = new GameObject("_subroot");
            subroot.transform.SetParent(cacheroot.transform);
            cacheMap[path + "|" + ex] = subroot;
            subroot.SetActive(false);
        }

        StartCoroutine(_NewGameObjectAsync(path, Callback, ex));
    }

    IEnumerator _NewGameObjectAsync(string path, Action<GameObject> Callback, string ex = "")
    {
        GameObject subroot = null;
        cacheMap.TryGetValue(path, out subroot);
        var res = Resources.LoadAsync(path);
        yield return res;
        // The assert carries the path as its message, so a path with no asset is reported before
        // the cast below.
        GException.G_Assert(res.asset != null, path);
        var go = Instantiate(res.asset) as GameObject;
        // Naming and tagging the instance lets Recycle pool it under the same "path|ex" key.
        go.name = path + "|" + ex;
        go.tag = "CacheObject";

        Callback?.Invoke(go);
    }

    public GameObject NewGameObject(string path,  string ex = "")
    {
        return NewGameObject(path, Vector3.zero, Quaternion.identity, ex);
    }

    public bool CheckPath(string path)
    {
        var prefab = Load(path);
        return prefab != null;
    }

    public GameObject NewGameObject(string path,Vector3 position, Quaternion rotation, string ex = "")
    {
        GameObject subroot = null;
        if (cacheMap.TryGetValue(path + "|" + ex, out subroot))
        {
            if (subroot.transform.childCount > 0)
            {
                var rgo = subroot.transform.GetChild(0).gameObject; 
                rgo.transform.SetParent(null);
                // A pooled object keeps the pose it had when recycled, so the requested pose is
                // applied here.
                rgo.transform.SetPositionAndRotation(position,rotation);
                return rgo;
            }

           
        }
        if (subroot == null)
        {
            subroot = new GameObject("_subroot");
            subroot.transform.SetParent(cacheroot.transform);
            cacheMap[path+"|"+ex] = subroot;
            subroot.SetActive(false);
        }

        var prefab = Load(path);

        // An unknown path yields null, but the subroot registered above stays.
        if (prefab == null)
            return null;


        var go = Instantiate(prefab, position, rotation) as GameObject;
        go.name = path + "|" + ex;
        go.tag = "CacheObject";

        return go;
    }

    /// <summary>
    /// Routes destroys through the pool, so CacheObject-tagged objects are parked instead of
    /// destroyed.
    /// </summary>
    public static void Destroy(GameObject obj, float t=0.0f)
    {
        if (obj == null)
            return;
        Inst.Recycle(obj,  t);
    }
    public void Recycle(GameObject obj, float t = 0.0f)
    {
        if (obj == null)
            return;
        // Objects without the CacheObject tag are destroyed normally, honouring the delay.
        if (!obj.CompareTag("CacheObject"))
        {
            UnityEngine.Object.Destroy(obj, t);
            return;
        }
        
        // Zero delay parks the object at once; otherwise a coroutine waits t seconds first.
        if (t == 0.0f)
            _Recycle_IM(obj);
        else
            StartCoroutine(_Recycle(obj, t));
    }
    void _Recycle_IM(GameObject obj)
    {
        if (obj == null)
            return;
        if (cacheroot == null)
            return;

        GameObject subroot = null;
        // The key is the object's current name, so an object never spawned through this class
        // still gets a subroot of its own.
        if (!cacheMap.TryGetValue(obj.name, out subroot))
        {
            subroot = new GameObject("_subroot");
            subroot.transform.SetParent(cacheroot.transform);
            cacheMap[obj.name] = subroot;
            subroot.SetActive(false);
        }
        if (obj.transform == null)
            return;
        if (subroot != null)
            obj.transform.SetParent(subroot.transform);
        obj = null;
        return;
    }

    IEnumerator _Recycle(GameObject obj, float t = 0.0f)
    {
        yield return new WaitForSeconds(t);
        _Recycle_IM(obj);
    }


    public UnityEngine.Object Load(string path)
    {
        return Resources.Load(path);
    }

    public void LoadAsync(string path, Action<UnityEngine.Object> Callback)
    {
        StartCoroutine(_LoadAsync(path, Callback));
    }

    IEnumerator _LoadAsync(string path, Action<UnityEngine.Object> Callback)
    {
        var res = Resources.LoadAsync(path);

        yield return res;

        Callback(res.asset);
    }

    private string GetName(string n)
    {
        // Keeps the text after the last underscore, e.g. "lady001_0_clothes" gives "clothes". A
        // name with no underscore comes back whole, because LastIndexOf returns -1.
        return n.Substring(n.LastIndexOf('_') + 1);
    }

   public void BuildNpcBodyAsync(string race, g_emNpcBodyType bodytype, g_emNpcSex sex, int Up, int Down, int hair, int other, Action<GameObject> CallBack, List<Color[]> colors, List<string> banparts = null,bool combie=true)
    {
        StartCoroutine(BuildBody(race, (int)bodytype, sex, Up, Down, hair, other, CallBack, colors, banparts, combie));
    }

    IEnumerator BuildBody(string race, int bodytype, g_emNpcSex sex, int Up, int Down, int hair, int other, Action<GameObject> CallBack, List<Color[]> colors, List<string> banparts = null, bool combie = true)
    {
        // colors must hold at least two arrays, the upper and the lower part's, each with at least
        // two colours, which are read for the mask tint below.
        var UpMaskColor = colors[0];
        var DownMaskColor = colors[1];
        float t = Time.realtimeSinceStartup;
        // For a female with bodytype 3 this loads "Mod/Npc/<race>/lady/lady003_0", the base body
        // prefab.
        var pres = Resources.LoadAsync("Mod/Npc/" + race + "/" + (sex == g_emNpcSex.Female ? "lady" : "Man") + "/" + (sex == g_emNpcSex.Female ? "lady" : "Man") + bodytype.ToString("000") + "_" + 0);
        yield return pres;
        var presb = Resources.Load("Mod/Npc/humanscale");
        GameObject prefab = pres.asset as GameObject;
        // Its direct children supply the bone lookup and the mesh pieces used below.
        GameObject scale = Instantiate(presb) as GameObject;
        GameObject body = new GameObject("_body");
        List<Transform> part = new List<Transform>();
        var renderers=prefab.GetComponentsInChildren<SkinnedMeshRenderer>();
        Dictionary<string, SkinnedMeshRenderer> mapBaseRenderers = new Dictionary<string, SkinnedMeshRenderer>();
        foreach(var sm in renderers)
        {
            if (sm == null) continue;
            var smo = Instantiate(sm.gameObject);
            var ss = smo.GetComponent<SkinnedMeshRenderer>();
            ss.transform.localScale = Vector3.one;
            ss.sharedMesh.RecalculateNormals();
            // Each copied renderer is keyed by its name suffix, which is later used to look it up
            // from scale children and from parts in ChangePart.
            mapBaseRenderers[GetName(ss.name)] = ss;
            DestroyImmediate(ss.gameObject.GetComponent<BoxCollider>());
        }
        Dictionary<string, Transform> mapBones = new Dictionary<string, Transform>();
        // One slot per scale child; only slots whose child has a MeshFilter get a mesh.
        CombineInstance[] combineInstances = new CombineInstance[scale.transform.childCount];
        Material dmat = null;
        for (int i = 0; i < scale.transform.childCount; i++)
        {
            var child = scale.transform.GetChild(i);
            if (!mapBones.ContainsKey(child.name))
                mapBones[child.name] =child;
            // Passed with useMatrices true below, this matrix bakes the child's world transform
            // into the part's vertices.
            combineInstances[i].transform = child.transform.localToWorldMatrix;
            MeshFilter mf = child.GetComponent<MeshFilter>();
            if (mf)
            {
                combineInstances[i].mesh = mf.sharedMesh;
                GameObject newObj = new GameObject("_body_part");
                newObj.transform.SetParent(body.transform);
                MeshFilter newMf = newObj.AddComponent<MeshFilter>();
                newObj.AddComponent<MeshRenderer>();
                // Every scale child with a MeshFilter needs a base renderer under the same key, or
                // the lookup throws KeyNotFoundException.
                newObj.transform.localScale = mapBaseRenderers[child.name].transform.localScale;
                newMf.mesh.CombineMeshes(new CombineInstance[] { combineInstances[i] }, true, true);
                var mr = newObj.GetComponent<MeshRenderer>();
                mr.sharedMaterial = mapBaseRenderers[child.name].sharedMaterial;

                // The material and textures are copied per NPC so the tint does not alter the
                // shared material.
                var cmat = new Material(mr.sharedMaterial);
                var srcTex = mr.sharedMaterial.mainTexture as Texture2D;
                var newtex = new Texture2D(Mathf.Max(32, srcTex.width), Mathf.Max(32, srcTex.height), srcTex.format, false);
                Graphics.CopyTexture(srcTex, newtex);
                newtex.Apply();
                cmat.mainTexture = newtex;
                var MaskTex = mr.sharedMaterial.GetTexture("_MaskTex") as Texture2D;
                if (MaskTex != null)
                {
                    var newMaskTex = new Texture2D(Mathf.Max(32, MaskTex.width), Mathf.Max(32, MaskTex.height));
                    var maskPs= MaskTex.GetPixels();
                    // Each pixel becomes c1*a + c2*(1-a) with alpha cleared: alpha 1 gives c1,
                    // alpha 0 gives c2, and alpha 0.25 gives 0.25*c1 + 0.75*c2.
                    var maskColors = UpPart.Contains(child.name) ? UpMaskColor : DownMaskColor;
                    var c1 = maskColors[0];
                    var c2 = maskColors[1];
                    for (int o = 0; o < maskPs.Length; o++)
                    {
                        var n = maskPs[o].a;
                        maskPs[o].r = c1.r * n + (1 - n) * c2.r;
                        maskPs[o].g = c1.g * n + (1 - n) * c2.g;
                        maskPs[o].b = c1.b * n + (1 - n) * c2.b;
                        maskPs[o].a = 0;
                    }
                    newMaskTex.SetPixels(maskPs);
                    newMaskTex.Apply();
                    cmat.SetTexture("_MaskTex", newMaskTex);

                }
                
                mr.sharedMaterial = cmat;
            }


        }
      
        // A copy of the body is added unless banparts contains "body"; the original _body object
        // stays in the scene.
        if (banparts == null || !banparts.Contains("body"))
            part.Add(GameObject.Instantiate(body).transform);

        // Unloads the loaded body prefab asset once nothing holds it; the renderers copied from it
        // earlier are separate instances.
        Resources.UnloadUnusedAssets();
        var hairPre = Resources.LoadAsync("Mod/hair/" + (sex == g_emNpcSex.Female ? "lady" : "Man") + "hair_" + hair.ToString("00"));
        yield return hairPre;
        var otherPre = Resources.LoadAsync("Mod/hair/" + (sex == g_emNpcSex.Female ? "lady" : "Man") + "other_" + other.ToString("00"));
        yield return otherPre;
        var UpPre = Resources.LoadAsync("Mod/Npc/" + race + "/" + (sex == g_emNpcSex.Female ? "lady" : "Man") + "/" + (sex == g_emNpcSex.Female ? "lady" : "Man") + bodytype.ToString("000") + "_UP_" + Up);
        yield return UpPre;
        var DownPre= Resources.LoadAsync("Mod/Npc/" + race + "/" + (sex == g_emNpcSex.Female ? "lady" : "Man") + "/" + (sex == g_emNpcSex.Female ? "lady" : "Man") + bodytype.ToString("000") + "_DOWN_" + Down);
        yield return DownPre;
        // The hair and hand parts both come from the prefab numbered by the hair id.
        var PartsAsset = GetBodyPartAsync(race, bodytype, sex, hair, "hair", (bp) =>
        {
            part.Add(GameObject.Instantiate(bp.gameObject).transform);
        });
        yield return PartsAsset;
        PartsAsset=GetBodyPartAsync(race, bodytype, sex, hair, "hand", (bp) =>
        {
            var ng = GameObject.Instantiate(bp.gameObject);
            ng.GetComponent<SkinnedMeshRenderer>().updateWhenOffscreen = true;
            part.Add(ng.transform);
        });
        yield return PartsAsset;
        // The other, UP and DOWN parts go through ChangePart, which rebinds them to the humanscale
        // bones; the hair and hand parts are only instantiated.
        PartsAsset = GetBodyPartAsync(race, bodytype, sex, other, "other", (bp) =>
        {
            var ng = ChangePart(mapBaseRenderers, mapBones, GameObject.Instantiate(bp.gameObject), race, bodytype, sex);
            ng.GetComponent<SkinnedMeshRenderer>().updateWhenOffscreen = true;
            part.Add(ng.transform);
        });
        yield return PartsAsset;
        PartsAsset = GetBodyPartAsync(race, bodytype, sex, Up, "UP", (bp) =>
        {
            var ng = ChangePart(mapBaseRenderers,mapBones,  GameObject.Instantiate(bp.gameObject),race,bodytype,sex);
            part.Add(ng.transform);
        });
        yield return PartsAsset;
        PartsAsset = GetBodyPartAsync(race, bodytype, sex, Down, "DOWN", (bp) =>
        {
            var ng = ChangePart(mapBaseRenderers, mapBones, GameObject.Instantiate(bp.gameObject), race, bodytype, sex);
            part.Add(ng.transform);
        });
        yield return PartsAsset;
        var obj_prefab = new GameObject("_body");
        obj_prefab.layer = 8;
        // Every part is reset to the origin, no rotation and unit scale under the new root.
        for(int i=0;i< part.Count; i++)
        {
            part[i].SetParent(obj_prefab.transform);
            part[i].localPosition = Vector3.zero;
            part[i].localEulerAngles = Vector3.zero;
            part[i].localScale = Vector3.one;
        

        // The plain body object carries no SkinnedMeshRenderer; it is only placed.
        var smr = part[i].gameObject.GetComponent<SkinnedMeshRenderer>();
        if (smr == null)
            continue;
        // Skinned parts get the assembled root as their root bone.
        smr.rootBone = obj_prefab.transform;
      
        if(smr.sharedMesh!=null)
                smr.sharedMesh.RecalculateNormals();
        }
        scale.transform.localPosition = Vector3.zero;
        scale.transform.localRotation = Quaternion.identity;
        scale.transform.localScale = Vector3.one;
        scale.transform.SetParent( obj_prefab.transform);
        // The scale object must contain a "_Mesh_Root" child; it becomes the target of the
        // combined mesh.
        var meshRoot = scale.transform.Find("_Mesh_Root");
        var pre = meshRoot.GetComponent<MeshFilter>();
        DestroyImmediate(pre.mesh);
        pre.mesh = null;
        yield return null;
        if (combie)
            Combine(meshRoot, scale.GetComponentsInChildren<Transform>(), false);
        yield return null;
        // The callback receives the assembled _body root whether or not it was combined.
        CallBack(obj_prefab);
    }

    /// <summary>
    /// 更换 Part 对应的关联骨骼和父节点
    /// </summary>
    /// <param name="renderers">区域对应的渲染器</param>
    /// <param name="bones">身体骨骼</param>
    /// <param name="part">替换成的部件</param>
    GameObject ChangePart(Dictionary<string, SkinnedMeshRenderer> renderers, Dictionary<string, Transform> bones, GameObject part, string race, int bodytype, g_emNpcSex sex,string name=null)
    {
        // The key is the text after the part's last underscore unless name is given; a key that
        // has no base renderer throws.
        var renderer = renderers[name!=null?name:GetName(part.name)];
        var sma = part;
        sma.transform.SetParent(renderer.transform.parent);
        sma.transform.SetPositionAndRotation(renderer.transform.position,renderer.transform.rotation);
        sma.gameObject.SetActive(true);
        var sm = sma.GetComponent<SkinnedMeshRenderer>();
        List<Transform> cbones = new List<Transform>();
        // A bone that the body skeleton lacks keeps the part's own, so the bone indices stay as
        // they are.
        foreach (var bone in sm.bones)
        {
            // Bones are matched by name against the humanscale children gathered in BuildBody.
            if (bones.ContainsKey(bone.name))
            {
                cbones.Add(bones[bone.name]);
            }
            else
            {
                cbones.Add(bone);
            }
        }
        // The rebuilt list is in the same order as sm.bones, so the mesh's bone weights still
        // point at the right slots.
        sm.bones = cbones.ToArray();
        sm.rootBone = renderer.rootBone;
        // The base renderer being replaced is destroyed, leaving the part in its place.
        DestroyImmediate(renderer.gameObject);
        return sma;
    }
    Transform GetBodyPart(string race,int bodytype, g_emNpcSex sex,int id,string part)
    {
        var pre = Resources.Load("Mod/Npc/" + race + "/" + (sex == g_emNpcSex.Female ? "lady" : "Man") + "/" + (sex == g_emNpcSex.Female ? "lady" : "Man") + bodytype.ToString("000") + "_" + id) as GameObject;
        // Child names use lowercase "man" while paths use "Man"; for a male with bodytype 2, id 4
        // and part "UP" it looks for "man002_4_UP". It returns null when no such child exists.
        var pg = pre.transform.Find((sex == g_emNpcSex.Female ? "lady" : "man") + bodytype.ToString("000") + "_" + id + "_" + part);
        return pg;
    }
    IEnumerator GetBodyPartAsync(string race, int bodytype, g_emNpcSex sex, int id, string part,Action<Transform> CallBack)
    {
        // Loads the same prefab path as GetBodyPart, but without blocking the frame.
        var pre = Resources.LoadAsync("Mod/Npc/" + race + "/" + (sex == g_emNpcSex.Female ? "lady" : "Man") + "/" + (sex == g_emNpcSex.Female ? "lady" : "Man") + bodytype.ToString("000") + "_" + id);
        yield return pre;
        var prefab = pre.asset as GameObject;
        var pg = prefab.transform.Find((sex == g_emNpcSex.Female ? "lady" : "man") + bodytype.ToString("000") + "_" + id + "_" + part);
       
        // A missing part is logged and left out; the callback runs only for a part found.
        if (pg == null)
           KLog.Err($"race:{race} body:{bodytype} sex:{sex} id:{id} part:{part}");
        else
            CallBack(pg);
    }
    
    public void Combine(Transform root,Transform[] transforms,bool mask=false)
    {
        var ts = Time.realtimeSinceStartup;
        // Combine 组合  instances 实例 
        List<CombineInstance> instances = new List<CombineInstance>();

        Material baseMat = null;
        
        List<Transform> UsedBones = new List<Transform>();
        List<Texture2D> textures = new List<Texture2D>();
        List<Texture2D> masktex = new List<Texture2D>();
        int Width = 0;
        int Height = 0;
        int count = 0;
        List<Vector2[]> uvs =new List<Vector2[]>();
        foreach (var render in root.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            // Only enabled, active renderers that have a material are merged; the first one's
            // material is copied as the base.
            if (render.enabled && render.gameObject.activeSelf && render.sharedMaterial!=null)
            {
                if (baseMat == null)
                {
                    baseMat = Instantiate(render.sharedMaterial);
                }

                // Each submesh becomes its own combine instance; they are merged into one submesh
                // below.
                for (int subMeshIndex = 0; subMeshIndex < render.sharedMesh.subMeshCount; subMeshIndex++)
                {
                    var instance = new CombineInstance();
                    instance.mesh = render.sharedMesh;
                    instance.subMeshIndex = subMeshIndex;
                    instances.Add(instance);
                }
                // UVs are kept in renderer order, and count totals them to size newUVs.
                uvs.Add(render.sharedMesh.uv);
                count += render.sharedMesh.uv.Length;
                // Width and Height add up every texture's size to estimate the atlas size.
                if (render.material.mainTexture != null)
                {
                    UnityEngine.Renderer r = render.GetComponent<Renderer>();
                    textures.Add(r.sharedMaterial.mainTexture as Texture2D);
                    var tsk = r.sharedMaterial.GetTexture("_MaskTex") as Texture2D;
                    masktex.Add(tsk);
                    Width += r.sharedMaterial.mainTexture.width;
                    Height += r.sharedMaterial.mainTexture.height;
                }


                // Each renderer bone is replaced by the first transform in transforms that has the
                // same name.
                foreach (var bone in render.bones)
                {
                    foreach (var ro in transforms)
                    {
                        if (ro.name == bone.name)
                        {
                            UsedBones.Add(ro);
                            break;
                        }
                    }
                }
                // Source renderers are hidden so only the combined renderer draws.
                render.gameObject.SetActive(false);
            }

          
        }
        var skinnedMeshRenderer = root.gameObject.GetComponent<SkinnedMeshRenderer>();
        if (!skinnedMeshRenderer)
        {
            skinnedMeshRenderer = root.gameObject.AddComponent<SkinnedMeshRenderer>();
        }
        var mesh = new Mesh();
        // With useMatrices false, vertices are merged in each mesh's own space.
        mesh.CombineMeshes(instances.ToArray(), true, false);
        skinnedMeshRenderer.sharedMesh = mesh;
        skinnedMeshRenderer.bones = UsedBones.ToArray();
        skinnedMeshRenderer.material = baseMat;

        // For example, textures 256 and 128 wide sum to 384, giving an atlas 512 wide.
        Texture2D newtex = new Texture2D(get2Pow(Width), get2Pow(Height));

        Rect[] UVS = newtex.PackTextures(textures.ToArray(), 0);
        Vector2[] newUVs = new Vector2[count];

        var mat = new Texture2D(newtex.width, newtex.height);
        // The mask atlas is packed separately from the colour atlas, and its rects in maskRects are not
        // used, so the mask layout matches the colour layout only when PackTextures places both
        // sets the same way.
        var maskRects=mat.PackTextures(masktex.ToArray(), 0);
        var uvIndex = 0;
        // UVS[i] is paired with uvs[i], so every renderer that contributed UVs must also have
        // contributed a texture, in the same order.
        for (int i = 0; i < uvs.Count; i++)
        {
            foreach (var uv in uvs[i])
            {

           
                // Each UV is mapped into its atlas rect: with xMin 0.5, xMax 1 and uv.x 0.5, the
                // new x is 0.75.
                newUVs[uvIndex].x = Mathf.Lerp(UVS[i].xMin, UVS[i].xMax, uv.x);
                newUVs[uvIndex].y = Mathf.Lerp(UVS[i].yMin, UVS[i].yMax, uv.y);
                uvIndex++;
            }
        }

        skinnedMeshRenderer.material.mainTexture = newtex;
        skinnedMeshRenderer.material.SetTexture("_MaskTex", mat);
       
        skinnedMeshRenderer.sharedMesh.uv = newUVs;
    }

    public void Combine(Transform root)
    {
        // Uses root's own hierarchy as the bone candidates.
        Transform[] transforms = root.GetComponentsInChildren<Transform>();

        Combine(root, transforms);
    }
    /// <summary>
    /// Returns the smallest power of two greater than into, capped at 1024 after ten doublings: 300
    /// gives 512, 512 gives 1024, and 5000 gives 1024.
    /// </summary>
    public int get2Pow(int into)
    {
        int maxLength = 1;
        for (int k = 0; k < 10; k++)
        {
            maxLength *= 2;
            if (maxLength > into)
                break;
        }
        return maxLength;
    }
}
