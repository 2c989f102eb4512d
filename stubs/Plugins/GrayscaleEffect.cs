// Stand-in for GrayscaleEffect, the image effect from Unity's Standard Assets: a plain component, nothing is drawn.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour { }
