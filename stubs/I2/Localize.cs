// Stand-in for I2.Loc.Localize: the component that marks a text as localized (src calls none of its members).
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour { }
}
