/*
 * A floating text label that rises from where it spawned and destroys itself once it has moved
 * moveDistance. SetMessageData sets its text and its color, which is either passed in or picked at
 * random from a fixed palette.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PopupMessageScript : MonoBehaviour {

	public tk2dTextMesh textMesh;

	protected List<Color> textColors;

	public float lifeTime = 1;
	public float moveDistance = 2;
	protected float curDistance;

	protected Vector3 startPosition;

	protected virtual void Awake()
	{

		// The z value is fixed at -3 whatever the spawn depth.
		startPosition = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -3);

		textColors = new List<Color>();
		textColors.Add(Color.blue);
		textColors.Add(Color.cyan);
		textColors.Add(Color.yellow);
		textColors.Add(Color.magenta);
		textColors.Add(Color.white);
		textColors.Add(Color.green);

		textMesh = gameObject.GetComponent<tk2dTextMesh>();
	}

	public void SetMessageData(string text)
	{
		textMesh.text = text;
		textMesh.color = textColors[UnityEngine.Random.Range(0, textColors.Count)];
	}
	public void SetMessageData(string text, Color color)
	{
		textMesh.text = text;
		textMesh.color = color;
	}
	protected virtual void Update () {

		// The speed is moveDistance/lifeTime units per second. With 2 and 1, the label rises 2
		// units a second and is gone after about one second.
		curDistance += moveDistance/lifeTime*Time.deltaTime;
		gameObject.transform.position = new Vector3(startPosition.x, startPosition.y + curDistance , startPosition.z);
		if(curDistance >= moveDistance)
		{
			Destroy(gameObject);
		}
	}
}
