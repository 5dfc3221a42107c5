using UnityEngine;

/// <summary>
/// Moves this UI element on an ellipse around (x, y) with radii a and b; alpha steps 0.05 rad a
/// frame, about 126 frames a lap.
/// </summary>
public class Elipse : MonoBehaviour
{
    public int a;
    public int b;
    public int x;
    public int y;
    public int alpha;
    public float X;
    public float Y;
    public bool stop;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(!stop)
        {
            alpha = alpha + 10;
            X = x + a*Mathf.Cos(alpha*0.005f);
            Y = y+ b * Mathf.Sin(alpha * 0.005f);
            this.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(X, Y, 0);
        }
        
        
    }

    public void ElipseMovement()
    {
        alpha = 0;
        stop = !stop;
    }
}
