/*
 * Shows a village building that accrues one resource over time and lets the player collect it.
 * Init reads the building's level data and parses the last-collected timestamp. Each frame, Update
 * recomputes how many units have accrued and whether the player's stock of that resource is at its
 * cap. The bobbing resource object is shown only when something is collectable, display is enabled
 * and the cap is not reached. A button press runs CollectResource, which animates the building and
 * passes the collection to Village. UpdateResource takes the collected amount and a new timestamp,
 * shows the gain and restarts accrual.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
public class ResourceBuilding : MonoBehaviour
{
    [SerializeField]
    private GameObject resource;

    [SerializeField]
    private SpriteRenderer icon;

    [SerializeField]
    private TextMeshPro text;

    [SerializeField]
    private Sprite zeniIcon, nyapoIcon;

    public int uniqueID { get; private set; }

    public int resourceID { get; private set; }

    public bool isCollectable { get; private set; }

    public bool isShowResource { get; set; }

    private int resourceRecoveryBonus;

    private int recoverRate;

    private float numMinPerResource;

    private System.DateTime resourceCollected = default(System.DateTime);

    public bool isResourceMax { get; private set; }

    void Start()
    {
        // Endless yoyo tween: the resource object eases to local Y 0.5 over 2 seconds and back
        // again, started once for the object's lifetime.
        resource.transform.DOLocalMoveY( 0.5f, 2.0f).SetEase(Ease.InSine).SetLoops( -1, LoopType.Yoyo );
    }

    void Update()
    {
        int resourceCount = CalcRecover();
        isCollectable = resourceCount > 0;
        // The cap check depends on resource ID. IDs 1–5 read player property index ID−1 against
        // 99999. ID 8 checks nZeni and ID 7 checks nLotteryPoint, both against 9999999. Any other
        // ID leaves isResourceMax unchanged.
        if (resourceID >= 1 && resourceID <= 5) {
            isResourceMax = GameData.Instance.playerData.GetProperty( resourceID - 1 ) >= 99999;
        }
        else if (resourceID == 8) {
            isResourceMax = GameData.Instance.playerData.nZeni >= 9999999;
        } else if (resourceID == 7) {
            isResourceMax = GameData.Instance.playerData.nLotteryPoint >= 9999999;
        }
        resource.SetActive( isCollectable && isShowResource && !isResourceMax);
    }

    /// <summary>
    /// The short-press and long-press handlers behave the same: they act only for the button named
    /// Resource, and both request an immediate send.
    /// </summary>
    public void OnPushButton(string name)
    {
        if (name == "Resource")
        {
            CollectResource(true);
        }
    }

    public void OnPushButtonLong(string name)
    {
        if (name == "Resource")
        {
            CollectResource(true);
        }
    }

    public void Init( int uniqueID, int type, int level, int resourceRecoveryBonus, string resourceCollectedStr )
    {
        var buildingLevelData = ConstData.Instance.buildingLevelData.GetBuildingLevelData( type, level );

        this.uniqueID = uniqueID;
        resourceID = buildingLevelData.nResourceID;
        
        // Picks the icon using the same ID ranges as Update. Property icons are drawn at 0.4 scale
        // and the two currency icons at 0.6; for any other ID the sprite is left as set in the
        // scene.
        if (resourceID >= 1 && resourceID <= 5)
        {
            icon.sprite = SpriteCorrecter.GetPropertyIcon((int)resourceID-1);
            icon.transform.localScale = new Vector3(0.4f, 0.4f, 1);
        }
        else if (resourceID == 8)
        {
            icon.sprite = zeniIcon;
            icon.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        }
        else if(resourceID == 7)
        {
            icon.sprite = nyapoIcon;
            icon.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        }

        this.resourceRecoveryBonus = resourceRecoveryBonus;

        // The stamp must match yyyy/MM/dd HH:mm:ss exactly or ParseExact throws. Adding five
        // seconds starts accrual five seconds after the stored time.
        this.resourceCollected = System.DateTime.ParseExact(resourceCollectedStr, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        this.resourceCollected = this.resourceCollected.AddSeconds(5);

        this.recoverRate = buildingLevelData.nRecoverRate;
        // Minutes per unit. For example, recoverRate 48 gives 1440/48 = 30 minutes. With
        // recoverRate 0 the float division gives infinity, so CalcRecover yields 0.
        this.numMinPerResource = 1440.0f / this.recoverRate;

        isShowResource = true;
    }

    public void CollectResource( bool immediateSend )
    {
        // Collection is ignored while nothing has accrued or while Village reports a collection
        // already in progress.
        if( isCollectable && !Village.Instance().isCollecting )
        {
            SoundManager.Instance.PlaySE( SE_ID.G_080 );

            // Squash-and-stretch feedback: X widens then settles, Y squashes, overshoots and
            // settles, and a relative dip and rise returns to the starting height.
            transform.DOScaleX( 1.2f, 0.2f ).OnComplete( () =>
            {
                transform.DOScaleX( 1.0f, 0.2f );
            });

            transform.DOScaleY( 0.8f, 0.2f ).OnComplete( () =>
            {
                transform.DOScaleY( 1.2f, 0.2f ).OnComplete( () =>
                {
                    transform.DOScaleY( 1.0f, 0.2f );
                });
            });

            transform.DOLocalMoveY(-0.1f, 0.2f).SetRelative().OnComplete( () =>
            {
                transform.DOLocalMoveY(0.2f, 0.2f).SetRelative().OnComplete(()=>
                {
                    transform.DOLocalMoveY(-0.1f, 0.2f).SetRelative();
                });
            });

            // Village receives only the unique ID; the amount shown later comes in through
            // UpdateResource.
            Village.Instance().OnCollectResource( uniqueID, immediateSend );
        }
    }

    public void UpdateResource( int resourceAmount, string resourceCollectedStr )
    {
        this.text.text = "＋" + resourceAmount;
        this.text.gameObject.SetActive(true);

        // The gain label floats up 0.5 over 2 seconds, then snaps back to Y 0 so it is ready for
        // the next collection.
        this.text.transform.DOLocalMoveY(0.5f, 2.0f).OnComplete(() =>
        {
            this.text.transform.DOLocalMoveY(0.0f, 0);
        });

        // After a one-second delay the label fades out over one second. It is then hidden and its
        // alpha restored to 1 for reuse.
        this.text.DOFade(0f, 1.0f).SetDelay(1f).OnComplete(() =>
        {
            this.text.gameObject.SetActive(false);
            this.text.DOFade(1f, 0);
        });

        resourceCollected = System.DateTime.ParseExact(resourceCollectedStr, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        this.resourceCollected = this.resourceCollected.AddSeconds(5);
        resource.SetActive( false );
        isCollectable = false;

        Debug.Log( name + " next collect time: " + resourceCollected.AddMinutes(numMinPerResource) );
    }

    private int CalcRecover()
    {
        // Elapsed minutes since the last collection, with the local clock corrected by Village's
        // serverTimeDiff.
        double numMinutes = ( System.DateTime.Now -  Village.Instance().serverTimeDiff - resourceCollected ).TotalMinutes;
        // Whole units only. For example, 95 minutes at 30 minutes per unit gives 3.
        int resourceAmount = numMinPerResource > 0 ? (int)(numMinutes / numMinPerResource) : 0;

        if( resourceAmount > int.MaxValue)
        {
            resourceAmount = int.MaxValue;
        }

        // Bonus is a percentage and is applied only above 100. For example, 3 units at bonus 150
        // gives 450/100 = 4 after integer division.
        if( resourceRecoveryBonus > 100 )
        {
            resourceAmount = ( resourceAmount * resourceRecoveryBonus ) / 100;
        }

        // Stored units are capped at recoverRate scaled by the bonus. At rate 48 the cap is 72 for
        // bonus 150 and 24 for bonus 50; a bonus of 0 caps it at 0.
        resourceAmount = Mathf.Min( resourceAmount , recoverRate * resourceRecoveryBonus / 100 );

        return resourceAmount;
    }
}
