/*
 * Advances the slider one full cycle per second, wrapping from 1 back toward 0.
 */
using UnityEngine;

public class Spin : MonoBehaviour {

	UISlider slider;
	float speed = 1;

	void Start () {
		slider = GetComponent<UISlider>();
	}
	void Update () {
		slider.sliderValue += speed * Time.deltaTime;
		if(slider.sliderValue >= 1){
			slider.sliderValue-=1;
		}
	}
}
