/*
 * Recolors this renderer's material toward a random entry of colors with a quarter-second tween.
 * The repeat interval is a whole number of seconds from 5 to 9, picked once in Start.
 */
using UnityEngine;
using DG.Tweening;
public class colorChanger : MonoBehaviour
{
    public Color[] colors;
    MeshRenderer mr;
    void Start()
    {
        mr = GetComponent<MeshRenderer>();
        InvokeRepeating("changeColor", 0, Random.Range(5, 10));
    }
    void changeColor()
    {
        mr.material.DOColor(colors[Random.Range(0, colors.Length)], 0.25f);
    }
}
