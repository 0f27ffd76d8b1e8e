/*
 * Asset type with no fields, creatable from the editor's Create menu under its own class name.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu]
    public class EmptySO : ScriptableObject
    {
    }
}
