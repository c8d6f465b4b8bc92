// Stand-in for the Standard Assets UnityStandardAssets.ImageEffects namespace the game imports; the game uses none of its types.
namespace UnityStandardAssets.ImageEffects
{
    public static class ImageEffectsNamespace { }
}
