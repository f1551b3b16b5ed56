using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class NewGUIGradientFill : BaseMeshEffect
{
    /// <summary>
    /// The colors are serialized so they can be set in the Inspector while staying private.
    /// </summary>
    [SerializeField]
    private Color32 topColor = Color.white;

    [SerializeField]
    private Color32 bottomColor = Color.black;

    /// <summary>
    ///   <para>Call this function to have the modifier changes reflected in the output mesh.</para>
    /// </summary>
    public override void ModifyMesh(VertexHelper vh)
    {
    }
}
