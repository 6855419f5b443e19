// Stand-in for the Foliage 2D plug-in (Foliage.Foliage2D: a component that builds a swaying mesh from its texture).
// A plain stand-in: nothing is drawn, so rebuilding the mesh does nothing.
using UnityEngine;

namespace Foliage
{
    public class Foliage2D : MonoBehaviour
    {
        public void RebuildMesh() { }
    }
}
