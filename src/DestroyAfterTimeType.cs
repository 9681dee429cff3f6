/*
 * Chooses whether a timed destruction is shown in text, transparency, both or neither.
 */
using UnityEngine;
using UnityEngine.UI;

public enum DestroyAfterTimeType
{
    none, showInText, showInTransparency, showInBoth
}
