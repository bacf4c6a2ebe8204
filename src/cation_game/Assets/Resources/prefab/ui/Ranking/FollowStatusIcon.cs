using UnityEngine;

public class FollowStatusIcon : MonoBehaviour
{
    /// <summary>
    /// フォロー中のアイコン
    /// </summary>
    [SerializeField]
    private GameObject followOn;

    /// <summary>
    /// フォロワー限定アイコン
    /// </summary>
    [SerializeField]
    private GameObject followerOn;

    /// <summary>
    /// フォロー中フラグ
    /// </summary>
    [SerializeField]
    private bool _isFollow;

    /// <summary>
    /// フォロワーフラグ
    /// </summary>
    [SerializeField]
    private bool _isFollower;

    /// <summary>
    /// フォロー中のフラグ
    /// </summary>
    public bool isFollow
    {
        get
        {
            return _isFollow;
        }

        set
        {
            _isFollow = value;
            followOn.SetActive(_isFollow);
        }
    }

    /// <summary>
    /// フォローワーかのフラグ
    /// </summary>
    public bool isFollower
    {
        get
        {
            return _isFollower;
        }

        set
        {
            _isFollower = value;
            followerOn.SetActive(_isFollower);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        followOn.SetActive(_isFollow);
        followerOn.SetActive(_isFollower);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
