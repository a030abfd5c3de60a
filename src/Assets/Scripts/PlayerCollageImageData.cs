/*
 * Holds the collage image as PNG bytes together with its size and availability. It rebuilds a
 * texture from those bytes on demand and keeps a shared material that shows either that image or a
 * default texture. OnInit must run before the Image setter, because the setter assigns to the
 * material that OnInit loads.
 */
using UnityEngine;

[System.Serializable]
public class PlayerCollageImageData
{
    public enum State
    {
        Unavailable,
        Available
    }

    private const string PATH_MATERIAL = "mat_butterfly";
    private const string PATH_TEXTURE = "img_butterfly_default";

    /// <summary>
    /// Holds PNG-encoded pixels; meaningful only when _currentState is Available.
    /// </summary>
    [SerializeField] private byte[] _collageImageData;
    [SerializeField] private State _currentState;
    [SerializeField] private int _width;
    [SerializeField] private int _height;

    private Material _material;
    private Texture2D _collageImageTexture;

    public State CurrentState
    {
        get
        {
            return _currentState;
        }
    }

    public Material Material
    {
        get
        {
            return _material;
        }
    }

    public Texture2D Image
    {
        get
        {
            // With no stored image, the default texture is loaded from Resources on each call and
            // is not cached.
            if (_currentState == State.Unavailable)
            {
                return Resources.Load<Texture2D>(PATH_TEXTURE);
            }

            // Decodes the PNG once and caches the result. LoadImage resizes the texture to the
            // encoded size, so _width and _height only seed the constructor.
            if (_collageImageTexture == null &&
                _currentState == State.Available)
            {
                _collageImageTexture = new Texture2D(_width, _height);
                _collageImageTexture.LoadImage(_collageImageData);
            }

            return _collageImageTexture;
        }
        set
        {
            Debug.LogWarning("TODO: Change collage image saving to file-based");
            _collageImageData = value.EncodeToPNG();
            _width = value.width;
            _height = value.height;
            _currentState = State.Available;
            PlayerData.Data.Save();

            // Dropping the cache makes the Image getter below decode the newly stored bytes.
            _collageImageTexture = null;
            _material.mainTexture = Image;
        }
    }

    public void OnInit()
    {
        _material = Resources.Load<Material>(PATH_MATERIAL);
        _material.mainTexture = Resources.Load<Texture>(PATH_TEXTURE);
        if (CurrentState == State.Available)
        {
            _material.mainTexture = Image;
        }
    }

    public void OnDestroy()
    {
    }
}
