// Stand-in for the Outliner asset: the outline drawn around an object while the component is enabled.
// Nothing is drawn; `enabled` tells whether it would be.
using UnityEngine;

namespace Outliner
{
    public class OutlineObject : MonoBehaviour { }
}
