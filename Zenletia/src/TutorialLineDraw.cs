/*
 * Animates a polyline through grid positions with Vectrosity, growing one axis-aligned segment at
 * a time. DrawLines plays every segment in one coroutine, while DrawDiscreteLine sets up the line
 * and each later DrawNextLine call draws only the next segment. Both feed DrawLine, which appends
 * to the shared points array at lineIndex, so all segments build one continuous line. lineColor
 * advances once per segment and picks that segment's entry in materials.
 */
using UnityEngine;
using System;
using System.Collections;
using Vectrosity;

public class TutorialLineDraw : MonoBehaviour {

	public Material[] materials;
	private Shader shader;
	private Material material;

	private Vector2[] points;
	private VectorLine line;
	private bool isDrawing;
	/// <summary>
	/// Capacity of points; DrawLine stops adding points once lineIndex reaches it.
	/// </summary>
	private int maxPoint = 200;

	private float fromX;
	private float fromY;
	private float toX;
	private float toY;
	private float x;
	private float y;
	private float offset;
	private float distance;
	private int lineIndex;

	private int lineColor;

	void Awake() {
		shader = Resources.Load("Shader/Addtive") as Shader;
		material = new Material(shader);
	}

	public IEnumerator DrawLines(float[,] positions, Action action) {
		points = new Vector2[maxPoint];
		line = new VectorLine("Line", points, material, 1.0f, LineType.Continuous, Joins.None);
		line.lineWidth = 15;
		line.capLength = 3;

		lineIndex = 0;
		lineColor = 0;

		float[] from = new float[2];
		float[] to = new float[2];

		// Pairs each row with the next, so n positions give n-1 segments, and materials needs at
		// least that many entries.
		for(int i=0; i<positions.GetLength(0)-1; i++) {
			// DrawLine loops only while this is true, so it must be set before each segment.
			isDrawing = true;

			from[0] = positions[i, 0];
			from[1] = positions[i, 1];
			to[0] = positions[i+1, 0];
			to[1] = positions[i+1, 1];

			yield return StartCoroutine(DrawLine(from, to));
			if(i < positions.GetLength(0) - 2) {
				yield return new WaitForSeconds(0.3f);
			}

			lineColor++;
		}

		yield return new WaitForSeconds(0.2f);

		if(action != null) {
			action();
		}
	}

	private float[,] linePositions;
	private int index;

	public void DrawDiscreteLine(float[,] positions, Action action) {
		points = new Vector2[maxPoint];
		line = new VectorLine("Line", points, material, 1.0f, LineType.Continuous, Joins.None);
		line.lineWidth = 15;
		line.capLength = 3;

		lineIndex = 0;
		lineColor = 0;

		linePositions = positions;
		index = 0;

		StartCoroutine(DrawNextLine(action));
	}

	public IEnumerator DrawNextLine(Action action) {
		if(index < linePositions.GetLength(0) - 1) {
			isDrawing = true;

			float[] from = new float[2];
			float[] to = new float[2];

			from[0] = linePositions[index, 0];
			from[1] = linePositions[index, 1];
			to[0] = linePositions[index+1, 0];
			to[1] = linePositions[index+1, 1];

			yield return StartCoroutine(DrawLine(from, to));
			lineColor++;

			if(action != null) {
				action();
			}

			// Advanced only after a segment finishes; once index reaches the last row, further
			// calls do nothing.
			index += 1;
		}
	}

	private IEnumerator DrawLine(float[] from, float[] to) {
		fromX = from[0];
		fromY = from[1];
		toX = to[0];
		toY = to[1];
		
		x = 0;
		y = 0;
		offset = 0;
		// Each tick moves 80% of the segment length, so a segment takes two ticks: from (0,0) to
		// (0,100) it steps to y=80, then overshoots to 160 and is clamped to 100.
		distance = (Math.Abs(fromX - toX) + Math.Abs(fromY - toY)) * 0.8f;

		line.material = materials[lineColor];

		// The step is positive when a coordinate increases toward the target and negative
		// otherwise.
		if(fromX < toX || fromY < toY) {
			offset = distance;
		} else {
			offset =-distance;
		}

		x = fromX;
		y = fromY;

		points[lineIndex++] = new Vector2(x, y);

		while(isDrawing) {
			// Diagonal moves are not animated: only the start point is stored before the loop
			// ends.
			if(fromX != toX && fromY != toY)		//ブロックがランダムに動いた時の処理
			{
				isDrawing = false;
				break;
			}

			if(fromX == toX) {
				y += offset;
			}
			if(fromY == toY) {
				x += offset;
			}

			// Once past the target on the moving axis, the point snaps to the target and drawing
			// ends after it is stored.
			if(offset > 0) {
				if(toX < x || toY < y) {
					x = toX;
					y = toY;
					isDrawing = false;
				}
			} else {
				if(toX > x || toY > y) {
					x = toX;
					y = toY;
					isDrawing = false;
				}
			}

			points[lineIndex++] = new Vector2(x, y);

			if(lineIndex == maxPoint) {	//ラインがたまりすぎたら
				isDrawing = false;
				break;
			}

			if(lineIndex > 0) {
				// Draws only the points stored so far, so the line grows on each 0.1 second tick.
				line.maxDrawIndex = lineIndex-1;
				line.SetTextureScale(1.0f);
				line.Draw();
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	public void DestroyLine() {
		if(line != null) {
			Destroy(line.vectorObject);
			line = null;
		}
	}

	public void ShowLine() {
		line.vectorObject.SetActive(true);
	}

	public void HideLine() {
		line.vectorObject.SetActive(false);
	}
}
