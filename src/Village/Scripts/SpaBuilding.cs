/*
 * Shows a spa building whose collectable reward is tied to a visiting card. The building's face
 * sprite and icon change whenever the card changes. Accrual uses the same model as the resource
 * building: Init parses a last-collected timestamp and level data. Update then recomputes each
 * frame whether at least one unit has accrued and toggles the bobbing resource object. Collecting
 * animates the building and hands the visitor collection to Village. UpdateResource takes a new
 * timestamp and visiting card, restarts accrual and swaps the displayed card.
 */
using UnityEngine;
using DG.Tweening;

public class SpaBuilding : MonoBehaviour
{
    [SerializeField]
    private Sprite[] baseFaceSprite;

    [SerializeField]
    private GameObject resource;

    [SerializeField]
    private SpriteRenderer baseFace;

    [SerializeField]
    private CardFaceIcon icon;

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
        resource.transform.DOLocalMoveY( 0.5f, 2.0f).SetEase(Ease.InSine).SetLoops( -1, LoopType.Yoyo );
    }

    void Update()
    {
        int resourceCount = CalcRecover();
        isCollectable = resourceCount > 0;
       // Sets isResourceMax when either zeni or lottery points reach 9999999. Unlike the resource
       // building, this check does not depend on resourceID.
       if( GameData.Instance.playerData.nZeni >= 9999999 || GameData.Instance.playerData.nLotteryPoint >= 9999999 ) {
            isResourceMax = true;
        }
        resource.SetActive( isCollectable && isShowResource && !isResourceMax);
    }

    public void OnPushButton(string name)
    {
        if (name == "Resource")
        {
            CollectResource();
        }
    }

    public void OnPushButtonLong(string name)
    {
        if (name == "Resource")
        {
            CollectResource();
        }
    }

    public void Init( int uniqueID, int type, int level, int resourceRecoveryBonus, string resourceCollectedStr, int visitingCardID )
    {
        var buildingLevelData = ConstData.Instance.buildingLevelData.GetBuildingLevelData( type, level );

        this.uniqueID = uniqueID;
        resourceID = buildingLevelData.nResourceID;
        
        // The visiting card picks the face sprite, indexed by its property, so that property value
        // must be a valid index into baseFaceSprite. The card's image ID goes to the face icon.
        var cardData = ConstData.Instance.cardData[visitingCardID];

        baseFace.sprite = baseFaceSprite[(int)cardData.nProperty];
        icon.resourceID = (int)cardData.nImageId;

        this.resourceRecoveryBonus = resourceRecoveryBonus;

        // ParseExact throws unless the stamp matches yyyy/MM/dd HH:mm:ss. The added five seconds
        // delays the start of accrual.
        this.resourceCollected = System.DateTime.ParseExact(resourceCollectedStr, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        this.resourceCollected = this.resourceCollected.AddSeconds(5);

        this.recoverRate = buildingLevelData.nRecoverRate;
        // For example, recoverRate 24 gives 60 minutes per unit.
        this.numMinPerResource = 1440.0f / this.recoverRate;

        isShowResource = true;
    }

    public void CollectResource()
    {
        // No collection happens while nothing has accrued or while Village is already collecting.
        if( isCollectable && !Village.Instance().isCollecting )
        {
            SoundManager.Instance.PlaySE( SE_ID.G_080 );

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

            // Routed to Village's visitor-specific collection with only the unique ID. No amount
            // is passed and no gain label is shown.
            Village.Instance().OnCollectVisitorResource( uniqueID );
        }
    }

    public void UpdateResource( string resourceCollectedStr, int visitingCardID )
    {
         
        // Restarts accrual from the new stamp and hides the resource object at once, before
        // Update's next check.
        resourceCollected = System.DateTime.ParseExact(resourceCollectedStr, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        this.resourceCollected = this.resourceCollected.AddSeconds(5);
        resource.SetActive( false );
        isCollectable = false;

        Debug.Log( name + " next collect time: " + resourceCollected.AddMinutes(numMinPerResource) );

        // The visiting card may differ after collection, so the face sprite and icon are
        // refreshed.
        var cardData = ConstData.Instance.cardData[visitingCardID];

        baseFace.sprite = baseFaceSprite[(int)cardData.nProperty];
        icon.resourceID = (int)cardData.nImageId;
    }

    private int CalcRecover()
    {
        // Same accrual as the resource building: server-corrected elapsed minutes divided by
        // minutes per unit, truncated.
        double numMinutes = ( System.DateTime.Now -  Village.Instance().serverTimeDiff - resourceCollected ).TotalMinutes;
        int resourceAmount = numMinPerResource > 0 ? (int)(numMinutes / numMinPerResource) : 0;

        if( resourceAmount > int.MaxValue)
        {
            resourceAmount = int.MaxValue;
        }

        // For example, 2 units at bonus 120 gives 240/100 = 2.
        if( resourceRecoveryBonus > 100 )
        {
            resourceAmount = ( resourceAmount * resourceRecoveryBonus ) / 100;
        }

        // Capped at recoverRate times bonus over 100. Update only needs this result to be above 0.
        resourceAmount = Mathf.Min( resourceAmount , recoverRate * resourceRecoveryBonus / 100 );

        return resourceAmount;
    }
}
