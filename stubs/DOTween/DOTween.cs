// Stand-in for DOTween (a Unity-only tween package): the scripts import DG.Tweening and call nothing in it.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
