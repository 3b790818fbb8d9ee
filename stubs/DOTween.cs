// Stands in for DOTween (namespace DG.Tweening): the scripts import it and call nothing in it.
namespace DG.Tweening
{
}
