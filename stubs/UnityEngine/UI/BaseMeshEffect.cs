// Stand-in of the Unity engine: BaseMeshEffect, the base of the effects that would modify a Graphic's mesh.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }
}
