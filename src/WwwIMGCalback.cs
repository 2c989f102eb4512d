// WebController's callback with a downloaded image.
using UnityEngine;

public delegate void WwwIMGCalback(Texture2D tex);
