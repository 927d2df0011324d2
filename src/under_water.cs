/*
 * Changes fog, water rotation and skybox tint while this transform is below the water object's
 * height. Above it, fog and rotation return to the values read at Awake, and the tint is set to
 * sky_color. All four are written every frame.
 */
using UnityEngine;

public class under_water : MonoBehaviour
{
		Transform water;
		Color up_color;
		public Color under_water_color = new Color (0.22f, 0.65f, 0.77f, 0.5f);
		Color sky_color = new Color (0.5f, 0.5f, 0.5f, 0.5f);
		Vector3 under_water_angle = new Vector3 (0, 0, 180);
		Vector3 normal_angle;
		public float under_water_desteny = 0.03f;
		float up_desteny;
		public Color underwater_color;

		void Awake ()
		{
				water = GameObject.FindGameObjectWithTag ("water").transform;
				normal_angle = water.eulerAngles;
				up_color = RenderSettings.fogColor;
				up_desteny = RenderSettings.fogDensity;
		}

		void Update ()
		{

				if (transform.position.y < water.position.y) {
						RenderSettings.fogColor = under_water_color;
						RenderSettings.fogDensity = under_water_desteny;
						// Turns the water object 180 degrees about z while below it.
						water.eulerAngles = under_water_angle;
						RenderSettings.skybox.SetColor ("_Tint", underwater_color);
				} else {
						RenderSettings.fogColor = up_color;
						RenderSettings.fogDensity = up_desteny; 
						water.eulerAngles = normal_angle;
						// The above-water tint is the fixed sky_color, not a value read at Awake.
						RenderSettings.skybox.SetColor ("_Tint", sky_color);
				}

		}
}
