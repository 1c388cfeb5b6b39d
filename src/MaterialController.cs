/*
 * Bends a shared set of materials by writing a random _NearCurve vector to each one, and zeroes
 * that vector on Reset or when this object is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaterialController : MonoBehaviour {
    public List<Material> material;
    Vector4 curvey;
    public Vector4 degreeChange;
    public static MaterialController instance;
    Shader shader;
    public bool changeDirection = true;
    void Awake()
    {
        instance = this;
    }
    void Start () {
        // Reads the first material only, so an empty list fails here.
        curvey = material[0].GetVector("_NearCurve");
        degreeChange = curvey;

    }
    public void SetCurve()
    {
        // x is in -1..1 and y is in 0..0.5, with z and w zero; all materials get the same vector.
        float x = UnityEngine.Random.Range(-1f, 1f);
        float y = UnityEngine.Random.Range(0f, 0.5f);
        foreach (Material mt in material)
        {
            if (mt != null)
                mt.SetVector("_NearCurve", new Vector4(x, y));
        }
    }
    void Update () {
    }
    void OnDestroy()
    {
        Reset();
    }
    public void Reset()
    {
        foreach (Material mt in material)
        {
            if (mt != null)
                mt.SetVector("_NearCurve", Vector4.zero);
        }
    }
}
