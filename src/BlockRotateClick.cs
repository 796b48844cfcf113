/*
 * Rotates its block when the left button is pressed and released over the same rotate control; the
 * static id is shared by all such controls.
 */
using UnityEngine;

public class BlockRotateClick : MonoBehaviour {
    public Block block;

    private static int mouseDownBlockId;

    void OnMouseOver() {
        if (Input.GetMouseButtonDown(0)) {
            mouseDownBlockId = GetInstanceID();
        } else if (mouseDownBlockId == GetInstanceID() && Input.GetMouseButtonUp(0)) {
            block.RotateClick();
        }
    }
}
