/*
 * Stand-in for the Post Processing Stack (UnityEngine.PostProcessing): the members src calls, with
 * the exposure setting kept as set. src/UnityEngine/PostProcessing/MaterialFactory.cs is the
 * project's own file. Not the stack's code: written from the callers in src and its public docs.
 */
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public ColorGradingModel colorGrading = new ColorGradingModel();
    }

    public class ColorGradingModel
    {
        public struct BasicSettings
        {
            public float postExposure;
        }

        public struct Settings
        {
            public BasicSettings basic;
        }

        public Settings settings { get; set; }
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
