/*
 * A concrete WordAbstractBehaviour with no members of its own; all of its behaviour is inherited.
 */
using UnityEngine;

namespace Vuforia
{
    public class WordBehaviour : WordAbstractBehaviour
    {

    }
}
