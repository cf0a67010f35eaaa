/*
 * Pairs a UI button with the grid cell it edits.
 */
using UnityEngine.UI;

public class TriangleButton {
	public Button triButton;
	public int x;
	public int y;

	public TriangleButton(Button triButton, int x, int y) {
		this.triButton = triButton;
		this.x = x;
		this.y = y; 
	}
}
