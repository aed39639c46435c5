using UnityEngine;

public class ColorPicker : MonoBehaviour
{
    public Transform picker; // The indicator that moves around

    public Camera UICam;
    public GameObject pickerCollision; // The invisible plane used as a collider
    public Color pickerColor; // The selected color
    public Vector2 pickerSize;
    public Texture2D pickerTex;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Ray inputRay = UICam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(inputRay, out hit, 100))
            {
                if (hit.collider.gameObject == pickerCollision)
                {
                    picker.position = hit.point;

                    Vector3 value = picker.localPosition;
                    // Maps the centred local position to 0..1, e.g. with pickerSize.x 10, local x
                    // -5 gives 0 and x 5 gives 1.
                    Vector2 p = new Vector2((value.x + pickerSize.x / 2) / pickerSize.x, (value.y + pickerSize.y / 2) / pickerSize.y);

                    Vector2 pixels = new Vector2(pickerTex.width, pickerTex.height);
                    // Samples every frame the button is held, so the colour follows the drag.
                    // GetPixel needs pickerTex to be readable.
                    pickerColor = pickerTex.GetPixel(Mathf.RoundToInt(pixels.x * p.x),
                                                     Mathf.RoundToInt(pixels.y * p.y));
                }
            }
        }
    }
}
