using System.Collections.Generic;
using ActionEngine;
using UnityEngine;

/// <summary>
/// A row of copies of a template object, one per counted thing (bombs, powerups), each offset by
/// interval from the template.
/// </summary>
public sealed class GameObjectArray : MonoBehaviour
{
    [SerializeField] GameObject template;
    public Vector3 interval = new Vector3(40f, 0f, 0f);

    readonly List<GameObject> objects_ = new List<GameObject>(10);

    public GameObject this[int index] { get { return objects_[index]; } }

    /// <summary>
    /// Shows the first count copies, making more as needed, and hides the rest; with tween, newly
    /// shown copies pop in.
    /// </summary>
    public void Resize(int count, bool tween)
    {
        template.SetActive(false);
        while (objects_.Count < count) {
            var go = Instantiate(template, template.transform.parent);
            go.transform.localPosition = template.transform.localPosition + interval * objects_.Count;
            objects_.Add(go);
        }
        for (int i = 0; i < objects_.Count; ++i) {
            var go = objects_[i];
            bool show = i < count;
            if (show && !go.activeSelf && tween) {
                go.transform.localScale = Vector3.zero;
                AE.Play(go.transform.AEScale(1f, 0.3f).SetEasing(Easings.BackOut));
            }
            go.SetActive(show);
        }
    }
}
