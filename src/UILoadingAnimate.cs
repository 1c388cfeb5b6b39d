/*
 * Drives a loading spinner: each Update advances a rotation offset and a fractional tick, places
 * every image's parent on a circle, colours each spoke from a fading palette shifted by the tick,
 * and spins centerPoint; Start builds that palette with one entry per image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadingAnimate : MonoBehaviour {

	public Image[] images;
	public Image centerPoint;
	public float center_angle = 5;
    public float angle = 15;
    public float radius = 10;
    public float offsetDeg;
    public float outerAngle = 5;
    public Color spokeColor = Color.white;
	public float spokeTick;
	public int spokeTickStep = 1;
	public float spokeScaleUp = 1.2f;
	public Color[] spokeColors;

	void Start () {
		if (images == null) {
			return;
		}
		GenerateSpokeColor(spokeColor, images.Length);
	}

	void ClampSpokeTick() {
		if (images == null) {
			return;
		}
		// Wraps instead of subtracting, so the tick stays within 0..images.Length-1.
		if (spokeTick > images.Length - 1) {
			spokeTick = 0;
		}

		if (spokeTick < 0) {
			spokeTick = images.Length - 1;
		}
	}

    void ClampOffsetDegress() {

        if (offsetDeg > 360) {
            offsetDeg = 0;
        }

        if (offsetDeg < 0) {
            offsetDeg = 360;
        }
    }

    void GenerateSpokeColor(Color _color, int _numOfSpoke) {

		if (spokeColors == null || spokeColors.Length != _numOfSpoke) {
			spokeColors = new Color[_numOfSpoke];
		}
		
		// Alpha drops by 1/n per entry: with 4 spokes it is 1, 0.75, 0.5, 0.25.
		float step = 1f / _numOfSpoke;
		float alpha = 1;

		for (int i = 0; i < spokeColors.Length; i++) {

			if (i != 0) {
				alpha -= step;
				alpha = Mathf.Clamp(alpha, 0, 1);
			}

			spokeColors[i] = _color;
			spokeColors[i].a = alpha;
		}
	}

    void calcAlphaByDegress() {
		if (images == null) {
			return;
		}
		int numOfSpoke = images.Length;

        if (spokeTick < 0) {
            spokeTick = numOfSpoke - 1;
        }

        if (spokeTick > numOfSpoke - 1) {
            spokeTick = 0;
        }

        for (int i = 0; i < numOfSpoke; i++) {

			Image _img = images [i];

			if (!_img) {
				continue;
			}

            // set local point to move to
            float _deg = (angle * -i) + offsetDeg;
            // Spokes run clockwise from offsetDeg: with angle 15, radius 10 and offset 0, spoke 2
            // sits at -30 degrees, (8.66, -5).
            _deg *= Mathf.Deg2Rad;

            Vector3 _vec = new Vector3(
                (Mathf.Cos(_deg) * radius),
                (Mathf.Sin(_deg) * radius),
                0
            );
            _img.transform.parent.localPosition = _vec;

            // set spoke's colors
            int _index = Mathf.CeilToInt(spokeTick);
            // Tick 2.3 with 8 spokes: ceil gives 3, and spoke 5 gets 3-5=-2, which wraps to 6.
            _index -= i;
            if (_index < 0) {
                _index = numOfSpoke + _index;
            }
            _img.color = spokeColors[_index];

            // Entry 0 matches spokeColor when its alpha is 1, so that spoke eases toward
            // spokeScaleUp; the easing uses scaled deltaTime, unlike the unscaled motion.
            Vector3 _scale = _img.color == spokeColor ? Vector3.one * spokeScaleUp : Vector3.one;

            _img.rectTransform.localScale = Vector3.Lerp(_img.rectTransform.localScale, _scale, Time.deltaTime);
        }
    }

    // Update is called once per frame
    void Update () {
		
		offsetDeg += Time.unscaledDeltaTime * outerAngle;
		spokeTick += Time.unscaledDeltaTime * spokeTickStep;

		ClampSpokeTick();
        ClampOffsetDegress();
		calcAlphaByDegress();

		centerPoint.transform.Rotate(Vector3.forward, center_angle, Space.Self);
	}
}
