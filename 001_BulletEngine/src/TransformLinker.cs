/*
 * Keeps a link from one Transform to another as both a direct reference and a slash-separated
 * relative path, so the target can be found again by walking the hierarchy when the reference is
 * lost. FindSameAncestor climbs from both ends to a common ancestor, TransformPathInfo turns those
 * climbs into "./", "../" steps plus child names, and FindTransform walks such a string back. A
 * path starting with "/" is resolved from a root object of the active scene. OnStart and
 * OnValidate set self_, the base of every path, so they should run before lookups.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class TransformLinker
{
    /// <summary>
    /// Not serialized, so it must be supplied again through a constructor, OnStart or OnValidate
    /// after loading.
    /// </summary>
    private Transform self_;
    [SerializeField] private Transform target_ = null;
    [SerializeField] private string targetPath_ = "";
    /// <summary>
    /// Remembers the target last seen by OnValidate so the path is only rebuilt when the reference
    /// actually changed.
    /// </summary>
    private Transform oldTarget_ = null;

    public TransformLinker(Transform self)
    {
        self_ = self;
    }
    public TransformLinker(Transform self, Transform target)
    {
        self_ = self;
        target_ = target;
    }
    public Transform Target
    {
        get
        {
            // When the reference is lost but a path is stored, the path is resolved once and the
            // result is cached in target_.
            if (target_ == null && targetPath_ != null && targetPath_ != "")
            {
                target_ = FindMissing();
            }
            return target_;
        }
        set
        {
            if (target_ == value) return;
            target_ = value;
            // Assigning null stores an empty path, which FindTransform resolves to null.
            targetPath_ = FindPath(self_, target_);
        }
    }
    // MonoBehavuor.Start そのまんまを入れるとよい
    public void OnStart(Transform self)
    {
        self_ = self;
        if (target_ == null)
        {
            target_ = FindMissing();
        }
    }
    // MonoBehavuor.OnValidate そのまんまを入れるとよい
    public void OnValidate(Transform self)
    {
        self_ = self;
        if(oldTarget_ == target_ )
        {
            return;
        }
        targetPath_ = FindPath(self_, target_);
        oldTarget_ = target_;
    }
    public Transform FindMissing()
    {
        //自分を基準として探します
        return FindTransform(self_, targetPath_);
    }
    public string RefreshPath()
    {
        //自分を基準として探します
        targetPath_ = FindPath(self_, target_);
        return targetPath_;
    }
    //対象から指定のオブジェクトまでの相対パスを与えます
    public static string FindPath(Transform src, Transform dst)
    {
        if (dst == null)
        {
            return "";
        }
        else
        {
            TransformLinker.TransformPathInfo pathData = FindSameAncestor(src, dst);
            return pathData.MakePathStringFromSrcToDst();
        }
    }
    // 起点から指定のオブジェクトを探します
    public static Transform FindTransform(Transform src, string path)
    {
        // Split returns at least one element, so an empty path becomes [""] and falls into the
        // root branch, returning null.
        var p = new List<string>(path.Split('/'));
        if (p.Count <= 0) return null;
        Transform current = src;
        //ルート基準
        if (p[0] == "")
        {
            //この選択は無効
            if (p.Count <= 1 || p[1] == "") return null;
            string rootname = p[1];
            current = _FindFromRoot(rootname);
            // For "/Root/A/B", current becomes the root named Root and the remaining steps are
            // ["A","B"].
            p = p.GetRange(2, (p.Count - 2));
        }
        foreach (var subpath in p)
        {
            // A renamed, destroyed or missing object on the way means there is no target.
            if (current == null) return null;
            if (subpath == ".")
            {
                //自分を指す
                continue;
            }
            else if (subpath == "..")
            {
                //親を指す
                current = current.parent;
                continue;
            }

            // Only direct children are searched; a missing name makes current null, which the next
            // step or the return passes on.
            var t = current.FindChild(subpath);
            current = t;
        }
        return current;

    }
    static Transform _FindFromRoot(string name)
    {
        // Only root objects of the active scene are checked, and the first with a matching name
        // wins.
        var top = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();
        foreach (GameObject go in top)
        {
            if (go.name == name) return go.transform;
        }
        return null;
    }
    //共通の祖先たる transform を探す
    public static TransformPathInfo FindSameAncestor(Transform src, Transform dst)
    {
        TransformPathInfo pathInfo = new TransformPathInfo();
        pathInfo.srcTransformPath.Add(src);
        while (true)
        {
            // The dst chain is rebuilt for each ancestor of src, so the first match found is the
            // nearest ancestor of src shared with dst.
            pathInfo.dstTransformPath.Clear();
            pathInfo.dstTransformPath.Add(dst);
            while (true)
            {
                //共通の先祖を両者が持っていた
                if (pathInfo.LastSrc == pathInfo.LastDst)
                {
                    // If the objects are in different hierarchies, both chains end in null past
                    // their roots, so this matches with sameAncestor null and the path gets a "/"
                    // prefix. Example: src C under A/B and dst D under A give src list [C,B,A],
                    // dst list [D,A], path "./../../D".
                    pathInfo.sameAncestor = pathInfo.LastSrc;
                    return pathInfo;
                }
                else if (pathInfo.LastDst == null)
                { //ルートまで行ったが共通の先祖見つからず
                    break;
                }
                else
                {
                    pathInfo.dstTransformPath.Add(pathInfo.LastDst.parent);
                }
            }
            //開始点たるsrc もルートまで来た。しかし共通の先祖見つからず。
            if (pathInfo.LastSrc == null)
            {
                //なにかの間違いで別々のルートに所属しちゃった　ので
                //とりあえず共通の親はない、と返しておく。
                break;
            }
            else
            {
                pathInfo.srcTransformPath.Add(pathInfo.LastSrc.parent);
            }
        }
        return pathInfo;
    }
    //========================================
    //パスのデータ。
    //共通の祖先を求めやすい。
    public class TransformPathInfo
    {
        //存在したら相対パスが求まりやすい。
        public Transform sameAncestor;
        public List<Transform> srcTransformPath = new List<Transform>();
        public List<Transform> dstTransformPath = new List<Transform>();
        public TransformPathInfo()
        {
        }
        public Transform LastSrc
        {
            // An empty list reads as null, the same as a chain that has climbed past its root.
            get { return (srcTransformPath == null || srcTransformPath.Count == 0) ? null : srcTransformPath[srcTransformPath.Count - 1]; }
        }
        public Transform LastDst
        {
            get { return (dstTransformPath == null || dstTransformPath.Count == 0) ? null : dstTransformPath[dstTransformPath.Count - 1]; }
        }
        public string MakePathStringFromSrcToDst()
        {
            return _MakePathStringFromSrcToAncestor() + _MakePathStringFromAncestorToDst();
        }
        //========================================
        //src->共通の祖先へのパス
        string _MakePathStringFromSrcToAncestor()
        {
            if (LastSrc == null)
            {
                return "/"; //絶対パス基準はルート
            }
            else
            {
                string path = "./";
                // The list includes src itself, so n entries mean n-1 steps up; [C,B,A] gives
                // "./../../".
                for (int i = 1; i < srcTransformPath.Count; i++)
                {
                    path += "../";
                }
                return path;
            }
        }
        string _MakePathStringFromAncestorToDst()
        {
            // One entry means dst is the ancestor itself; linking to self gives "./".
            if (dstTransformPath.Count == 1)
            {
                return ""; //オプジェクト自体を参照する時、こうなる。
            }
            else
            {
                string path = "";
                //先祖の名前は含めない！
                for (int i = dstTransformPath.Count - 2; i > 0; --i)
                {
                    var t = dstTransformPath[i];
                    path += t.name + "/";
                }
                path += dstTransformPath[0].name;
                return path;
            }
        }
    }


}
