using UnityEngine;

namespace VallaTra
{
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
