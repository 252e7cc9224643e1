/*
 * Fills one row of a scrolling world list from a WorldNavigateInfo. The grid calls init once to
 * cache the three state containers and hide the tail, SetData to store the row's data, and
 * UpdateData to redraw. Each redraw compares the world number with the user's activeWorld to pick
 * the Open, OpenMax or NoOpen container. It then re-binds the label, star and friend references to
 * that container's children and fills in the number, the star progress and up to three friend
 * photos.
 */
using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;
using Zenletia.Battle;
using Zenletia.Battle.Support;
using Zenletia.Common;

namespace Zenletia.World {
  public class WorldNavigateItem : GridItemBase {
    // ========== ========== ========== ========== ========== ========== 
    //		Worldデータ
    // ========== ========== ========== ========== ========== ========== 
    private WorldNavigateInfo worldNavigateInfo;

    // ========== ========== ========== ========== ========== ========== 
    //		GameObject
    // ========== ========== ========== ========== ========== ========== 
    private GameObject		backgroundTail;
    private GameObject		worldNoOpen;
    private GameObject		worldOpen;
    private GameObject		worldOpenMax;
    /// <summary>
    /// SetInfo re-binds these on every call to the children of whichever container is shown, so
    /// they are usable only after UpdateData.
    /// </summary>
    private UILabel			worldNum;
    private UILabel			gatheredStar;
    private UISlider		gatheredStarProgressbar;
    private GameObject		gameFriendEmpty;
    private GameObject		gameFriend1;
    private GameObject		gameFriend2;
    private GameObject		gameFriend3;

    /// <summary>
    /// GetRefObject must run before SetActiveStatus, which uses backgroundTail.
    /// </summary>
    public override void init( int index ) {
      base.init( index );
      this.GetRefObject();
      this.SetActiveStatus();
    }

    /// <summary>
    /// Objectを取得する
    /// </summary>
    private void GetRefObject() {
      // Find returns null for a missing path and .gameObject then throws, so the prefab must
      // contain these four children.
      Transform myTransform = this.transform;
      this.backgroundTail				= myTransform.Find( "Background/Tail" ).gameObject;
      this.worldNoOpen					= myTransform.Find( "NoOpen" ).gameObject;
      this.worldOpen						= myTransform.Find( "Open" ).gameObject;
      this.worldOpenMax					= myTransform.Find( "OpenMax" ).gameObject;
    }

    /// <summary>
    /// ActiveStatusを初期化する
    /// </summary>
    private void SetActiveStatus() {
      this.backgroundTail.SetActive( false );
    }

    #region GridItemBaseから継承したメソッド
    /// <summary>
    /// 見つけたデータをセットする。
    /// </summary>
    /// <param name="m">M.</param>
    public override void SetData( object m ) {
      base.SetData( m );
      // The cast throws InvalidCastException for anything other than a WorldNavigateInfo, and
      // nothing is redrawn until UpdateData.
      this.worldNavigateInfo = (WorldNavigateInfo)m;
    }

    /// <summary>
    /// 取得したデータをセット。
    /// </summary>
    public override void UpdateData() {
      SetInfo();
    }
    #endregion

    /// <summary>
    /// データを更新する
    /// </summary>
    private void SetInfo() {
      Transform myTransform = this.transform;

      // 背景のステータスによって切り替える
      if( this.worldNavigateInfo.worldNum < LocalInfo.instance.User.activeWorld ) {
        this.worldNoOpen.SetActive( false );
        this.worldOpen.SetActive( true );
        this.worldOpenMax.SetActive( false );	
        this.worldNum						= myTransform.Find( "Open/WorldNum" ).GetComponent<UILabel>();	
        this.gatheredStar					= myTransform.Find( "Open/GatheredStar" ).GetComponent<UILabel>();
        this.gatheredStarProgressbar		= myTransform.Find( "Open/Progressbar" ).GetComponent<UISlider>();
        this.gameFriendEmpty				= myTransform.Find( "Open/GameFriendEmpty" ).gameObject;
        this.gameFriend1					= myTransform.Find( "Open/GameFriend1" ).gameObject;
        this.gameFriend2					= myTransform.Find( "Open/GameFriend2" ).gameObject;
        this.gameFriend3					= myTransform.Find( "Open/GameFriend3" ).gameObject;
      } 
      else if( this.worldNavigateInfo.worldNum == LocalInfo.instance.User.activeWorld ) {
        this.worldNoOpen.SetActive( false );
        this.worldOpen.SetActive( false );
        this.worldOpenMax.SetActive( true );
        this.worldNum						= myTransform.Find( "OpenMax/WorldNum" ).GetComponent<UILabel>();	
        this.gatheredStar					= myTransform.Find( "OpenMax/GatheredStar" ).GetComponent<UILabel>();
        this.gatheredStarProgressbar		= myTransform.Find( "OpenMax/Progressbar" ).GetComponent<UISlider>();
        this.gameFriendEmpty				= myTransform.Find( "OpenMax/GameFriendEmpty" ).gameObject;
        this.gameFriend1					= myTransform.Find( "OpenMax/GameFriend1" ).gameObject;
        this.gameFriend2					= myTransform.Find( "OpenMax/GameFriend2" ).gameObject;
        this.gameFriend3					= myTransform.Find( "OpenMax/GameFriend3" ).gameObject;
      }
      else {
        this.worldNoOpen.SetActive( true );
        this.worldOpen.SetActive( false );
        this.worldOpenMax.SetActive( false );	
        // NoOpen binds no star label or bar, so those two fields keep whatever an earlier call
        // set; while both are still null, the star block below is skipped.
        this.worldNum						= myTransform.Find( "NoOpen/WorldNum" ).GetComponent<UILabel>();
        this.gameFriendEmpty				= myTransform.Find( "NoOpen/GameFriendEmpty" ).gameObject;
        this.gameFriend1					= myTransform.Find( "NoOpen/GameFriend1" ).gameObject;
        this.gameFriend2					= myTransform.Find( "NoOpen/GameFriend2" ).gameObject;
        this.gameFriend3					= myTransform.Find( "NoOpen/GameFriend3" ).gameObject;
      }

      // ともだちアイコンを非表示
      this.gameFriend1.SetActive( false );
      this.gameFriend2.SetActive( false );
      this.gameFriend3.SetActive( false );

      // 背景番号
      this.worldNum.text = this.worldNavigateInfo.worldNum.ToString();

      if ( this.gatheredStar != null && gatheredStarProgressbar != null ) {

        // World 1 counts out of 60 and every other world out of 45; the gathered count is wrapped
        // in NGUI colour markup.
        int totalStars = 45;
        if ( this.worldNavigateInfo.worldNum == 1 ) {
          totalStars = 60;
        }
        gatheredStar.text = string.Format( "[FFF900]{0}[-] / {1}", this.worldNavigateInfo.gatheredStars, totalStars );

        // Float division gives the bar fraction: 30 of 60 gives 0.5, while 2 of 45 gives about
        // 0.044, which is raised to 0.078 so a small nonzero count stays visible, and 0 hides the
        // bar.
        float progressValue = (float)this.worldNavigateInfo.gatheredStars/(float)totalStars;

        if ( progressValue == 0 ) {
          gatheredStarProgressbar.gameObject.SetActive( false );
        }
        else if ( progressValue > 0 && progressValue < 0.078f ) {
          progressValue = 0.078f;
        }

        // Turns the bar back on for any nonzero value, because an earlier redraw of this reused
        // row may have hidden it.
        if ( progressValue > 0 ) {
          gatheredStarProgressbar.gameObject.SetActive( true );
        }

        this.gatheredStarProgressbar.value = progressValue;
      }

      // ともだち画像
      if( this.worldNavigateInfo.gameFriends != null && this.worldNavigateInfo.gameFriends.Count > 0 ) {
        this.gameFriendEmpty.SetActive( false );

        if( this.worldNavigateInfo.gameFriends.Count == 1 ) {
          this.gameFriend1.SetActive( true );
          ProfilePhotoManager.instance.LoadPhoto( this.worldNavigateInfo.gameFriends[0].pictureUrl, gameFriend1.transform.Find( "Profile" ).GetComponent<UITexture>() );
          this.gameFriend1.transform.localPosition	= new Vector3( 16, 11, 0 );
        }
        else if( this.worldNavigateInfo.gameFriends.Count == 2 ) {
          this.gameFriend1.SetActive( true );
          this.gameFriend2.SetActive( true );
          ProfilePhotoManager.instance.LoadPhoto( this.worldNavigateInfo.gameFriends[0].pictureUrl, gameFriend1.transform.Find( "Profile" ).GetComponent<UITexture>() );
          this.gameFriend1.transform.localPosition	= new Vector3( -8, 11, 0 );
          ProfilePhotoManager.instance.LoadPhoto( this.worldNavigateInfo.gameFriends[1].pictureUrl, gameFriend2.transform.Find( "Profile" ).GetComponent<UITexture>() );
          this.gameFriend2.transform.localPosition	= new Vector3( 41, 11, 0 );
        }
        else if( this.worldNavigateInfo.gameFriends.Count == 3 ) {
          this.gameFriend1.SetActive( true );
          this.gameFriend2.SetActive( true );
          this.gameFriend3.SetActive( true );
          ProfilePhotoManager.instance.LoadPhoto( this.worldNavigateInfo.gameFriends[0].pictureUrl, gameFriend1.transform.Find( "Profile" ).GetComponent<UITexture>() );
          this.gameFriend1.transform.localPosition	= new Vector3( -28, 11, 0 );
          ProfilePhotoManager.instance.LoadPhoto( this.worldNavigateInfo.gameFriends[1].pictureUrl, gameFriend2.transform.Find( "Profile" ).GetComponent<UITexture>() );
          this.gameFriend2.transform.localPosition	= new Vector3( 16, 11, 0 );
          ProfilePhotoManager.instance.LoadPhoto( this.worldNavigateInfo.gameFriends[2].pictureUrl, gameFriend3.transform.Find( "Profile" ).GetComponent<UITexture>() );
          this.gameFriend3.transform.localPosition	= new Vector3( 60, 11, 0 );
        }
      } else {
        this.gameFriendEmpty.SetActive( true );
      }

      // 「>」のアイコン
      if( this.worldNavigateInfo.worldNum == 1 ) {
        this.backgroundTail.SetActive( true );
      } else {
        this.backgroundTail.SetActive( false );
      }
    }
  }
}
