// A plain stand-in for ModTool's ModBehaviour, written for this mod; not ModTool's code.
namespace ModTool.Interface
{
    public class ModBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
