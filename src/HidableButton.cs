/*
 * Hides or shows a button by setting its Image to clear and toggling its child Text, without
 * disabling the button. The Image colour is captured lazily on the first SetVisibility call and
 * restored when shown.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class HidableButton : MonoBehaviour
{
    private Image _image;
    private Text _text;

    private Color _activeColor;

    private bool _isInit;

    private void Init()
    {
        _image = GetComponent<Image>();
        _text = GetComponentInChildren<Text>();

        _activeColor = _image.color;
        _isInit = true;
    }

    public void SetVisibility(bool visible)
    {
        if (_isInit == false) Init();

        _image.color = (visible) ? _activeColor : Color.clear;
        _text.enabled = visible;
    }
}
