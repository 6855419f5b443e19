// Stand-in for the Foliage 2D plug-in (Foliage.Foliage2D: a component that builds a swaying mesh from its texture).
// A plain stand-in: nothing is drawn, so rebuilding the mesh only counts the rebuilds.
using UnityEngine;

namespace Foliage
{
    public class Foliage2D : MonoBehaviour
    {
        public int StubRebuilds;

        public void RebuildMesh() { StubRebuilds++; }
    }
}
