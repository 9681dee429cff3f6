/*
 * Counts broken parts; once the count reaches the number of listed parts, each part carries out
 * its broken action, the target gets "Broken" and this component is removed.
 */
using UnityEngine;

public class BreakableByPieceObjectMain : MonoBehaviour
{
    [SerializeField] private BreakableByPieceObjectPart[] _BreakablePieces;

    [SerializeField] private GameObject _TargetToSendBrokenMessageTo;

    /// <summary>
    /// Each part reports once, since parts guard with _brokenPart.
    /// </summary>
    private int _pieceCount = 0;

    public void PartBroken()
    {
        _pieceCount++;

        if(_pieceCount >= _BreakablePieces.Length)
        {
            Broken();
        }
    }

    private void Broken()
    {
        for(int i = 0; i < _BreakablePieces.Length; i++)
        {
            _BreakablePieces[i].Broken();
        }

        _TargetToSendBrokenMessageTo.SendMessage("Broken");

        // Removes only this component, leaving its GameObject.
        Destroy(this);
    }
}
