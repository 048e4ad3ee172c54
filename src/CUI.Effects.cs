/*
 * Runs timed UI effects on components looked up by name: slide, scale and fade effects,
 * fill-amount records, and a pass that prunes finished animation records. Each Add method calls
 * SetUI with the name and then reads _target. It stores a record with absolute start and end times
 * (Time.time plus the delay, plus the play time) in a dictionary keyed by the GameObject name, or
 * by that name with a counter appended when a duplicate is allowed. The private Update methods
 * walk their dictionary on each call. They switch objects on at the start, set position, scale or
 * alpha from CDefine.CalPercent, snap to a final state after the end, and collect finished or dead
 * keys that are removed only after the loop. The Is... helpers match exact runtime types to decide
 * which NGUI or EZGUI components a fade or color write applies to.
 */
using UnityEngine ;
using System.Collections.Generic ;

public partial class CUI : MonoBehaviour
{
  // 지정된 시간마다 움직이는 함수.
  public bool AddMovingUI(
                          string UIName, 
                          float fStartTime, 
                          float fPlayTime, 
                          E_MOVING_UI_POSITION eMovePos, 
                          float fRangePixel, 
                          bool bMoveIn, 
                          bool bActive,
                          bool bPlusList, 
                          Vector3 _vPosition) 
  {
    // Every later line reads _target, so nothing is recorded when SetUI fails, and the caller gets
    // false.
    if( SetUI( UIName ) == false )
    {
      return false ;
    }

    // Times are absolute. With Time.time 10, fStartTime 0.5 and fPlayTime 1, the record starts at
    // 10.5 and ends at 11.5.
    CMovingUI cMovingUI = new CMovingUI() ;
    cMovingUI._compTarget = _target ;
    cMovingUI._nStartTime = Time.time + fStartTime ;
    cMovingUI._nEndTime = Time.time + fStartTime + fPlayTime ;
    cMovingUI._eMovePos = eMovePos ;
    cMovingUI._nRangePixel = fRangePixel ;
    cMovingUI._bMoveIn = bMoveIn ;
    cMovingUI._bActive = bActive ;
    // The position at the moment of adding is the base for every offset, so calling again while a
    // slide runs takes the moved position as the new base.
    cMovingUI._originalPosition = _target.transform.localPosition ;
    cMovingUI._targetPosition = _vPosition ;

    // Without bPlusList an existing record under the plain name is replaced. With it the new
    // record is kept beside the old one.
    if( bPlusList == false && _movingUI.ContainsKey( _target.name ) == true )
    {
      _movingUI[_target.name] = null ;
      _movingUI.Remove( _target.name ) ;
    }

    if( _movingUI.ContainsKey( _target.name ) == false )
    {
      _movingUI.Add( _target.name, cMovingUI ) ;
    }
    else
    {
      // The counter is post-incremented: with "Button" taken and _movingCount at 3, the key
      // becomes "Button3" and the counter 4.
      _movingUI.Add( _target.name + (_movingCount++).ToString(), cMovingUI ) ;
    }

    // An In move jumps to the offset position now, so the element does not appear at its resting
    // place before it slides back.
    if( bMoveIn == true )
    {
      Vector3 vPos = cMovingUI._originalPosition ;

      // fRangePixel is applied to both axes for corners, so a corner offset moves the same
      // distance in x and y; z is kept from the original.
      switch( eMovePos )
      {
      case E_MOVING_UI_POSITION.E_BOT_CENTER :       { vPos.y -= fRangePixel ;                                                       break ; }
      case E_MOVING_UI_POSITION.E_BOT_LEFT :         { vPos.y -= fRangePixel ;   vPos.x -= fRangePixel ;                             break ; }
      case E_MOVING_UI_POSITION.E_BOT_RIGHT :        { vPos.y -= fRangePixel ;   vPos.x += fRangePixel ;                             break ; }
      // The centre and E_TARGET (through default) get no initial offset; E_TARGET starts from the
      // original position and moves toward _vPosition.
      case E_MOVING_UI_POSITION.E_MID_CENTER :       {                                                                               break ; }
      case E_MOVING_UI_POSITION.E_MID_LEFT :         {                           vPos.x -= fRangePixel ;                             break ; }
      case E_MOVING_UI_POSITION.E_MID_RIGHT :        {                           vPos.x += fRangePixel ;                             break ; }
      case E_MOVING_UI_POSITION.E_TOP_CENTER :       { vPos.y += fRangePixel ;                                                       break ; }
      case E_MOVING_UI_POSITION.E_TOP_LEFT :         { vPos.y += fRangePixel ;   vPos.x -= fRangePixel ;                             break ; }
      case E_MOVING_UI_POSITION.E_TOP_RIGHT :        { vPos.y += fRangePixel ;   vPos.x += fRangePixel ;                             break ; }
      default :                                      { break ; }
      }

      _target.transform.localPosition = vPos ;
    }

    return true ;
  }

  // 지정된 시간을 지웁니다.
  public void DeleteMovingUI( 
                              string UIName )
  {
    // SetUI only gates the removal; the keys removed are the names of every component under
    // _target, including its own object.
    if( SetUI( UIName ) == false )
    {
      return ;
    }

    Component[] objArray = _target.GetComponentsInChildren<Component>(true) ;

    for( int i = 0 ; i < objArray.Length ; i++ )
    {
      // Component.name is the GameObject name, so several components on one object remove the same
      // key repeatedly, and suffixed duplicate keys such as "Button3" stay in place.
      _movingUI.Remove( objArray[i].name ) ;
    }
  }

  // 모든 Moving 연출을 지웁니다.
  public void ClearMovingUI()
  {
    // Keys are copied first because removing from a Dictionary while enumerating its Keys throws.
    List<string> listKey = new List<string>() ;

    foreach( string key in _movingUI.Keys )
    {  
      listKey.Add( key ) ;
    }

    for( int i = 0 ; i < listKey.Count ; i++ )
    { 
      _movingUI[listKey[i]] = null ;
      _movingUI.Remove( listKey[i] ) ;
    }

    // After the loop the dictionary is already empty; Clear and the pending-removal list are
    // emptied too so the next update finds nothing queued.
    _movingUI.Clear() ;
    listKey.Clear() ;

    for( int i = 0 ; i < _movingListDestroy.Count ; i++ )
    { 
      _movingListDestroy[i] = null ;
    }

    _movingListDestroy.Clear() ;
  }

  // Moving에서 길이가 모두 끝난 객체를 제거합니다.
  private void UpdateMovingUI()
  {
    CMovingUI cMovingUI ;
      
    // Entries are only queued in _movingListDestroy here; the actual removal happens after the
    // loop, because changing the dictionary mid-enumeration throws.
    foreach( string key in _movingUI.Keys )
    {
      cMovingUI = _movingUI[key] ;

      // 객체가 Null 경우
      if( cMovingUI == null || cMovingUI._compTarget == null )
      {
        _movingListDestroy.Add( key ) ;
      }
      // 끝나는 시간보다 현재 시간이 더 값이 클 경우 파괴
      else if( cMovingUI._nEndTime < Time.time )
      {
        // In
        if( cMovingUI._bMoveIn == true )
        {
          // An In move ends at rest: the original position, or _targetPosition for E_TARGET.
          if( cMovingUI._eMovePos == E_MOVING_UI_POSITION.E_TARGET )
          {
            cMovingUI._compTarget.transform.localPosition = cMovingUI._targetPosition ;
          }
          else
          {
            cMovingUI._compTarget.transform.localPosition = cMovingUI._originalPosition ;
          }
        }
        // Out
        else
        {
          // An Out move ends at the full offset; E_TARGET has no case here and ends at the
          // original position.
          Vector3 vPos = cMovingUI._originalPosition ;

          switch( cMovingUI._eMovePos )
          {
          case E_MOVING_UI_POSITION.E_BOT_CENTER :       { vPos.y -= cMovingUI._nRangePixel ;                                                         break ; }
          case E_MOVING_UI_POSITION.E_BOT_LEFT :         { vPos.y -= cMovingUI._nRangePixel ;   vPos.x -= cMovingUI._nRangePixel ;                   break ; }
          case E_MOVING_UI_POSITION.E_BOT_RIGHT :        { vPos.y -= cMovingUI._nRangePixel ;   vPos.x += cMovingUI._nRangePixel ;                   break ; }
          case E_MOVING_UI_POSITION.E_MID_CENTER :       { 
                                                         break ; 
                                                       }
          case E_MOVING_UI_POSITION.E_MID_LEFT :         {                                      vPos.x -= cMovingUI._nRangePixel ;                   break ; }
          case E_MOVING_UI_POSITION.E_MID_RIGHT :        {                                      vPos.x += cMovingUI._nRangePixel ;                   break ; }
          case E_MOVING_UI_POSITION.E_TOP_CENTER :       { vPos.y += cMovingUI._nRangePixel ;                                                         break ; }
          case E_MOVING_UI_POSITION.E_TOP_LEFT :         { vPos.y += cMovingUI._nRangePixel ;   vPos.x -= cMovingUI._nRangePixel ;                   break ; }
          case E_MOVING_UI_POSITION.E_TOP_RIGHT :        { vPos.y += cMovingUI._nRangePixel ;   vPos.x += cMovingUI._nRangePixel ;                   break ; }
          default :                                      { break ; }
          }

          cMovingUI._compTarget.transform.localPosition = vPos ;
        }
        
        _movingListDestroy.Add( key ) ;
      }
      // 시작하는 시간보다 현재 시간이 더 값이 클 경우 Moving이 시작
      else if( cMovingUI._nStartTime <= Time.time )
      {
        // The launch runs once per record: the flag stops the object, its ancestors and its
        // children from being reactivated on every call.
        if( cMovingUI._bActiveLaunch == false )
        {
          cMovingUI._bActiveLaunch = true ;

          cMovingUI._compTarget.gameObject.SetActive( true ) ;
          // Each ancestor up to the root is switched on, since an active object stays invisible
          // while any parent is inactive.
          for( Transform goParent = cMovingUI._compTarget.transform.parent ; goParent != null; goParent = goParent.transform.parent )
          {
            goParent.gameObject.SetActive( true ) ;
          }

          // GetComponentsInChildren with true also returns components on inactive objects, so the
          // whole subtree is switched on.
          Component[] objList = cMovingUI._compTarget.GetComponentsInChildren<Component>(true) ;

          for( int i = 0 ; i < objList.Length ; i++ )
          {
            objList[i].gameObject.SetActive( true ) ;
          }
        }

        // In
        if( cMovingUI._bMoveIn == true )
        {
          // In passes the remaining time (end minus now) and Out passes the elapsed time to the
          // same CalPercent call with the total span, so the two directions run mirrored.
          float fPer = CDefine.CalPercent( ( cMovingUI._nEndTime - cMovingUI._nStartTime ), ( cMovingUI._nEndTime - Time.time ) ) ;
          Vector3 vPos = cMovingUI._originalPosition ;
          // The offset is fRangePixel times fPer: at fPer 1 a bottom move sits fRangePixel below
          // the original, at fPer 0 on it.
          float fFinalRange = cMovingUI._nRangePixel * fPer ;

          switch( cMovingUI._eMovePos )
          {
          case E_MOVING_UI_POSITION.E_BOT_CENTER :       { vPos.y -= fFinalRange ;                                                       break ; }
          case E_MOVING_UI_POSITION.E_BOT_LEFT :         { vPos.y -= fFinalRange ;   vPos.x -= fFinalRange ;                             break ; }
          case E_MOVING_UI_POSITION.E_BOT_RIGHT :        { vPos.y -= fFinalRange ;   vPos.x += fFinalRange ;                             break ; }
          case E_MOVING_UI_POSITION.E_MID_CENTER :       {   
                                                         break ; 
                                                       }
          case E_MOVING_UI_POSITION.E_MID_LEFT :         {                           vPos.x -= fFinalRange ;                             break ; }
          case E_MOVING_UI_POSITION.E_MID_RIGHT :        {                           vPos.x += fFinalRange ;                             break ; }
          case E_MOVING_UI_POSITION.E_TOP_CENTER :       { vPos.y += fFinalRange ;                                                       break ; }
          case E_MOVING_UI_POSITION.E_TOP_LEFT :         { vPos.y += fFinalRange ;   vPos.x -= fFinalRange ;                             break ; }
          case E_MOVING_UI_POSITION.E_TOP_RIGHT :        { vPos.y += fFinalRange ;   vPos.x += fFinalRange ;                             break ; }
          // E_TARGET blends between the two stored positions instead of using fRangePixel: at fPer
          // 1 it is at the original, at fPer 0 at _targetPosition.
          case E_MOVING_UI_POSITION.E_TARGET :

            {
              // Only x and y are blended; z keeps the original value copied into vPos.
              vPos.y = cMovingUI._originalPosition.y + ( cMovingUI._targetPosition.y - cMovingUI._originalPosition.y ) * ( 1 - fPer ) ;
              vPos.x = cMovingUI._originalPosition.x + ( cMovingUI._targetPosition.x - cMovingUI._originalPosition.x ) * ( 1 - fPer ) ;
              break ; 
            }
          default :
            { break ; }
          }

          cMovingUI._compTarget.transform.localPosition = vPos ;
        }
        // Out
        else
        {
          // Here the elapsed time is used, so the offset grows from the original position toward
          // the full fRangePixel.
          float fPer = CDefine.CalPercent( ( cMovingUI._nEndTime - cMovingUI._nStartTime ), ( Time.time - cMovingUI._nStartTime ) ) ;
          Vector3 vPos = cMovingUI._originalPosition ;
          float fFinalRange = cMovingUI._nRangePixel * fPer ;

          switch( cMovingUI._eMovePos )
          {
          case E_MOVING_UI_POSITION.E_BOT_CENTER :       { vPos.y -= fFinalRange ;                                                       break ; }
          case E_MOVING_UI_POSITION.E_BOT_LEFT :         { vPos.y -= fFinalRange ;   vPos.x -= fFinalRange ;                             break ; }
          case E_MOVING_UI_POSITION.E_BOT_RIGHT :        { vPos.y -= fFinalRange ;   vPos.x += fFinalRange ;                             break ; }
          case E_MOVING_UI_POSITION.E_MID_CENTER :       {
                                                         break ; 
                                                       }
          case E_MOVING_UI_POSITION.E_MID_LEFT :         {                           vPos.x -= fFinalRange ;                             break ; }
          case E_MOVING_UI_POSITION.E_MID_RIGHT :        {                           vPos.x += fFinalRange ;                             break ; }
          case E_MOVING_UI_POSITION.E_TOP_CENTER :       { vPos.y += fFinalRange ;                                                       break ; }
          case E_MOVING_UI_POSITION.E_TOP_LEFT :         { vPos.y += fFinalRange ;   vPos.x -= fFinalRange ;                             break ; }
          case E_MOVING_UI_POSITION.E_TOP_RIGHT :        { vPos.y += fFinalRange ;   vPos.x += fFinalRange ;                             break ; }
          default :                                      { break ; }
          }

          cMovingUI._compTarget.transform.localPosition = vPos ;
        }
      }
      else
      {
        // Before the start time the element is shown or hidden, according to bActive.
        // Ancestors are only switched on when showing, and hiding never switches them off. Only a
        // shown element counts as launched, so a hidden one is still switched on at its start.
        if( cMovingUI._bActiveLaunch == false )
        {
          // A record created with bActive false is switched off before its start on every call
          // until it starts, and is switched on by the launch branch.
          cMovingUI._bActiveLaunch = cMovingUI._bActive ;

          cMovingUI._compTarget.gameObject.SetActive( cMovingUI._bActive ) ;

          if( cMovingUI._bActive == true )
          {
            for( Transform goParent = cMovingUI._compTarget.transform.parent ; goParent != null; goParent = goParent.transform.parent )
            {
              goParent.gameObject.SetActive( true ) ;
            }
          }

          // This list includes the target's own components, so the target's object receives the
          // bActive state again here.
          Component[] objList = cMovingUI._compTarget.GetComponentsInChildren<Component>(true) ;

          for( int i = 0 ; i < objList.Length ; i++ )
          {
            objList[i].gameObject.SetActive( cMovingUI._bActive ) ;
          }
        }
      }
    }

    // Removal happens only now, after enumeration is over; the entry is nulled before removal, as
    // the Clear methods also do.
    for( int i = 0 ; i < _movingListDestroy.Count ; i++ )
    {
      _movingUI[_movingListDestroy[i]] = null ;
      _movingUI.Remove( _movingListDestroy[i] ) ;
    }

    _movingListDestroy.Clear() ;
  }

  // 지정된 시간동안 임팩트 연출을 할 때 사용합니다.
  public bool AddImpactUI( string UIName, float fStartTime, float fPlayTime, bool bBigScaleToOriginal, bool bBeforeActive )
  {
    // The bool form maps to a range of 0.5 and type 0 when true, or type 1 when false. It never
    // adds a duplicate record.
    if(bBigScaleToOriginal == true)
    {
      return AddImpactUI( UIName, fStartTime, fPlayTime, 0.5f, 0, bBeforeActive, false ) ;
    }
    else
    {
      return AddImpactUI( UIName, fStartTime, fPlayTime, 0.5f, 1, bBeforeActive, false ) ;
    }
  }

  // 지정된 시간동안 임팩트 연출을 할 때 사용합니다.
  public bool AddImpactUI( string UIName, float fStartTime, float fPlayTime, bool bBigScaleToOriginal, bool bBeforeActive, bool bPlusList )
  {
    // Same mapping as the overload above, with bPlusList passed through to allow a second record
    // for the same object.
    if(bBigScaleToOriginal == true)
    {
      return AddImpactUI( UIName, fStartTime, fPlayTime, 0.5f, 0, bBeforeActive, bPlusList ) ;
    }
    else
    {
      return AddImpactUI( UIName, fStartTime, fPlayTime, 0.5f, 1, bBeforeActive, bPlusList ) ;
    }
  }

  // 지정된 시간동안 임팩트 연출을 할 때 사용합니다.
  public bool AddImpactUI( string UIName, float fStartTime, float fPlayTime, float fRange, byte byteType, bool bActive )
  {
    // Forwards with bPlusList false, so any existing impact record for the object is replaced.
    return AddImpactUI( UIName, fStartTime, fPlayTime, fRange, byteType, bActive, false ) ;
  }

  // 지정된 시간동안 임팩트 연출을 할 때 사용합니다.
  public bool AddImpactUI( string UIName, float fStartTime, float fPlayTime, float fRange, byte byteType, bool bActive, bool bPlusList )
  {
    // byteType picks the scaling curve in UpdateImpactUI (0 to 3; other values leave the scale
    // alone while running). fRange is the fraction of the original scale added or taken away.
    if( SetUI( UIName ) == false )
    {
      return false ;
    }

    CImpactUI cImpactUI = new CImpactUI() ;
    cImpactUI._compTarget = _target ;
    cImpactUI._nStartTime = Time.time + fStartTime ;
    cImpactUI._nEndTime = Time.time + fStartTime + fPlayTime ;
    cImpactUI._byteActionType = byteType ;
    cImpactUI._nRange = fRange ;
    cImpactUI._bState = bActive ;

    // The scale is reset to the stored original before it is captured, so an impact added while
    // another is running does not take an enlarged scale as its base.
    _target.transform.localScale = GetOriginalUIScale( _target.name ) ;
    cImpactUI._originalScale = cImpactUI._compTarget.transform.localScale ;

    // Same replace-or-suffix rule as the moving records, using _impactCount for suffixed keys.
    if( bPlusList == false && _impactUI.ContainsKey( _target.name ) == true )
    {
      _impactUI[_target.name] = null ;
      _impactUI.Remove( _target.name ) ;
    }

    if( _impactUI.ContainsKey( _target.name ) == false )
    {
      _impactUI.Add( _target.name, cImpactUI ) ;
    }
    else
    {
      _impactUI.Add( _target.name + (_impactCount++).ToString(), cImpactUI ) ;
    }

    return true ;
  }

  // 지정된 시간을 지웁니다.
  public void DeleteImpactUI( 
                              string UIName )
  {
    if( SetUI( UIName ) == false )
    {
      return ;
    }

    Component[] objArray = _target.GetComponentsInChildren<Component>(true) ;

    for( int i = 0 ; i < objArray.Length ; i++ )
    { 
      _impactUI.Remove( objArray[i].name ) ;
    }
  }

  // 모든 Impact 연출을 지웁니다.
  public void ClearImpactUI()
  {
    List<string> listKey = new List<string>() ;

    foreach( string key in _impactUI.Keys )
    {  
      listKey.Add( key ) ;
    }

    for( int i = 0 ; i < listKey.Count ; i++ )
    { 
      _impactUI[listKey[i]] = null ;
      _impactUI.Remove( listKey[i] ) ;
    }

    _impactUI.Clear() ;
    listKey.Clear() ;

    for( int i = 0 ; i < _impactListDestroy.Count ; i++ )
    { 
      _impactListDestroy[i] = null ;
    }

    _impactListDestroy.Clear() ;
  }

  // 시간이 끝난 Object를 제거합니다
  private void UpdateImpactUI()
  {
    CImpactUI cImapct ;
      
    // Removal is deferred to _impactListDestroy for the same enumeration reason as the moving
    // effects.
    foreach( string key in _impactUI.Keys )
    {
      cImapct = _impactUI[key] ;

      // 제거 대기 리스트에 객체 관련 리스트를 추가
      if( cImapct == null || cImapct._compTarget == null )
      {
        _impactListDestroy.Add( key ) ;
      }
      // 처리 완료
      else if( cImapct._nEndTime < Time.time )
      {
        // Every finished impact returns the object to the scale captured when it was added,
        // whatever type it ran.
        cImapct._compTarget.transform.localScale = cImapct._originalScale ;
        _impactListDestroy.Add( key ) ;
      }
      // 시작 시간이 끝나면 작업 진행
      else if( cImapct._nStartTime <= Time.time )
      {
        // On the first call after the start time the target, its ancestors and its whole subtree
        // are switched on, once per record.
        if( cImapct._bActiveLaunch == false )
        {
          cImapct._bActiveLaunch = true ;

          cImapct._compTarget.gameObject.SetActive( true ) ;
          for( Transform goParent = cImapct._compTarget.transform.parent ; goParent != null; goParent = goParent.transform.parent )
          {
            goParent.gameObject.SetActive( true ) ;
          }

          Component[] objList = cImapct._compTarget.GetComponentsInChildren<Component>(true) ;

          for( int i = 0 ; i < objList.Length ; i++ )
          {
            objList[i].gameObject.SetActive( true ) ;
          }
        }

        switch( cImapct._byteActionType )
        {
        // 0 = 점점 Original 사이즈에서 + ~ - 사이즈를 붙혀준다
        case 0 :
          {
            // Type 0 uses the remaining time, so with fRange 0.5 the scale goes from 1.5 times the
            // original at fPer 1 down to the original at fPer 0.
            float fPer = CDefine.CalPercent( ( cImapct._nEndTime - cImapct._nStartTime ), ( cImapct._nEndTime - Time.time ) ) ;
            cImapct._compTarget.transform.localScale = cImapct._originalScale * ( fPer * cImapct._nRange + 1.0f ) ;
            break ;
          }
        // 1 = 확 커졌다가 Original 사이즈로
        case 1 :
          {
            // Type 1 uses the elapsed time: with fRange 0.5 the factor is fPer*0.5 + 0.5, growing
            // from half the original at fPer 0 to the original at fPer 1.
            float fPer = CDefine.CalPercent( ( cImapct._nEndTime - cImapct._nStartTime ), Time.time - cImapct._nStartTime ) ;
            cImapct._compTarget.transform.localScale = cImapct._originalScale * ( fPer * cImapct._nRange + ( 1.0f - cImapct._nRange ) ) ;
            break ;
          }
        // 2 = 커졌다 작아짐
        case 2 :
          {
            float fPer ;

            // The span is split at its midpoint: the first half uses time since the start, the
            // second half uses time to the end, each against half the span, so the scale peaks at
            // the midpoint.
            if( Time.time < ( ( cImapct._nEndTime - cImapct._nStartTime ) / 2.0f ) + cImapct._nStartTime )
            {
              fPer = CDefine.CalPercent( ( ( cImapct._nEndTime - cImapct._nStartTime ) / 2.0f ), ( Time.time - cImapct._nStartTime ) ) ;
            }
            else
            {
              fPer = CDefine.CalPercent( ( ( cImapct._nEndTime - cImapct._nStartTime ) / 2.0f ), ( cImapct._nEndTime - Time.time ) ) ;
            }

            // With fRange 0.5 and fPer 1 at the midpoint the scale is 1.5 times the original, back
            // to the original at either end.
            cImapct._compTarget.transform.localScale = cImapct._originalScale * ( fPer * cImapct._nRange + 1.0f ) ;
            break ;
          }
        // Same midpoint split as type 2, but the factor subtracts, so with fRange 0.5 the object
        // shrinks to half size at the midpoint.
        case 3 :
          {
            float fPer ;

            if( Time.time < ( ( cImapct._nEndTime - cImapct._nStartTime ) / 2.0f ) + cImapct._nStartTime )
            {
              fPer = CDefine.CalPercent( ( ( cImapct._nEndTime - cImapct._nStartTime ) / 2.0f ), ( Time.time - cImapct._nStartTime ) ) ;
            }
            else
            {
              fPer = CDefine.CalPercent( ( ( cImapct._nEndTime - cImapct._nStartTime ) / 2.0f ), ( cImapct._nEndTime - Time.time ) ) ;
            }

            cImapct._compTarget.transform.localScale = cImapct._originalScale * ( -fPer * cImapct._nRange + 1.0f ) ;
            break ;
          }
        default :                                      { break ; }
        }
      }
      else
      {
        // Only a shown element counts as launched, so a hidden one is still switched on at its start.
        if( cImapct._bActiveLaunch == false )
        {
          // As with the moving records, an impact added with bActive false is switched off before
          // its start on every call until it starts.
          cImapct._bActiveLaunch = cImapct._bState ;

          cImapct._compTarget.gameObject.SetActive( cImapct._bState ) ;

          if( cImapct._bState == true )
          {
            for( Transform goParent = cImapct._compTarget.transform.parent ; goParent != null; goParent = goParent.transform.parent )
            {
              goParent.gameObject.SetActive( true ) ;
            }
          }

          Component[] objList = cImapct._compTarget.GetComponentsInChildren<Component>(true) ;

          for( int i = 0 ; i < objList.Length ; i++ )
          {
            objList[i].gameObject.SetActive( cImapct._bState ) ;
          }  
        }
      }
    }

    for( int i = 0 ; i < _impactListDestroy.Count ; i++ )
    {
      _impactUI[_impactListDestroy[i]] = null ;
      _impactUI.Remove( _impactListDestroy[i] ) ;
    }

    _impactListDestroy.Clear() ;
  }

  /// <summary>
  /// Returns true for any component one of the four type checks below accepts. These are the only
  /// types the fade code and the color write-back know how to change.
  /// </summary>
  private bool IsFadeUIType( Component comp )
  {
    if( comp == null )
    {
      return false ;
    }

    if( IsNGUIPanel( comp ) == true ||  IsNGUIWidget( comp ) == true || IsEZGUISpriteText( comp ) == true || IsEZGUISpriteRoot( comp ) == true )
    {
      return true ;
    }

    return false ;
  }

  private bool IsNGUIPanel( Component targetComponent )
  {
    if( targetComponent == null )
    {
      return false ;
    }

    // GetType is compared for equality, so a subclass of UIPanel is not matched; the same
    // exact-type rule holds for every check below.
    System.Type cType = targetComponent.GetType() ;

    if( cType == typeof(UIPanel) )
    {
      return true ;
    }

    return false ;
  }

  private bool IsNGUIWidget( Component targetComponent ) 
  {
    if( targetComponent == null )
    {
      return false ;
    }

    System.Type cType = targetComponent.GetType() ;

    // Only these four concrete widget types count; the fade code writes their color through a
    // UIWidget cast.
    if( cType == typeof(UITexture) || cType == typeof(UILabel) || cType == typeof(UISprite) || cType == typeof(UISlicedSprite) )
    {
      return true ;
    }

    return false ;
  }

  private bool IsEZGUISpriteText( Component targetComponent ) 
  {
    if( targetComponent == null )
    {
      return false ;
    }

    System.Type cType = targetComponent.GetType() ;

    if( cType == typeof(SpriteText) )
    {
      return true ;
    }

    return false ;
  }
 
  private bool IsEZGUISpriteRoot( Component targetComponent ) 
  { 
    if( targetComponent == null )
    {
      return false ;
    }

    System.Type cType = targetComponent.GetType() ;

    // The fade code casts every type listed here to SpriteRoot to read and set its color.
    if( cType == typeof(UIActionBtn) || 
        cType == typeof(UIBtnChangePanel) || 
        cType == typeof(UIBtnWWW) || 
        cType == typeof(EZUIButton) || 
        cType == typeof(UIListButton) || 
        cType == typeof(UIListItem) || 
        cType == typeof(EZUIPanelTab) ||  
        cType == typeof(UIProgressBar) || 
        cType == typeof(UIRadioBtn) || 
        cType == typeof(EZUISlider) || 
        cType == typeof(UIStateToggleBtn) || 
        cType == typeof(UITextField) || 
        cType == typeof(PackedSprite) || 
        cType == typeof(SimpleSprite) || 
        cType == typeof(Sprite) )
    {
      return true ;
    }

    return false ;
  }

  /// <summary>
  /// Public exact-type test against ten tween components; a derived tween class returns false.
  /// </summary>
  public bool IsUITweenerType( Component targetComponent )
  {
    if( targetComponent == null )
    {
      return false ;
    }

    System.Type cType = targetComponent.GetType() ;

    if( cType == typeof(TweenAlpha) ||
        cType == typeof(TweenColor) ||
        cType == typeof(TweenFOV) ||
        cType == typeof(TweenOrthoSize) ||
        cType == typeof(TweenPosition) ||
        cType == typeof(TweenRotation) ||
        cType == typeof(TweenScale) ||
        cType == typeof(TweenSound) ||
        cType == typeof(TweenTransform) ||
        cType == typeof(TweenVolume) )
    {
      return true ;
    }

    return false ;
  }

  // 임시 연출. UI의 어떠한 컴포넌트를 지정된 시간동안 Fade 연출을 합니다
  public bool AddFadeUI( string UIName, float fStartTime, float fPlayTime, bool bActive, bool bPlusList = false, bool bIncludeChildren = true, bool bCheckDuplication = false )
  {
    // The return value is false when SetUI fails or the duplicate check skips the request, and
    // true otherwise, even if no fade record was added.
    if( SetUI( UIName ) == false )
    {
      return false ;
    }

    // 이미 요청한 활성 상태와 같다면 연출을 추가하지 않습니다
    if( bCheckDuplication == true && _target.gameObject.activeInHierarchy == bActive )
    {
      // With bCheckDuplication, fading in an object already active in the hierarchy, or fading out
      // one already inactive, records nothing.
      return false ;
    }

    // The target gets a record only if its own type is fadeable; the children loop below runs
    // either way.
    if( IsFadeUIType( _target ) == true )
    {
      CFadeUI cFadeUI = new CFadeUI() ;
      cFadeUI._compTarget = _target ;
      cFadeUI._nStartTime = Time.time + fStartTime ;
      cFadeUI._nEndTime = Time.time + fStartTime + fPlayTime ;
      cFadeUI._bFadeIn = bActive ;

      // Same replace-or-suffix rule as the other effects, with _fadeCount as the suffix counter.
      if( bPlusList == false && _fadeUI.ContainsKey( _target.name ) == true )
      {
        _fadeUI[_target.name] = null ;
        _fadeUI.Remove( _target.name ) ;
      }

      if( _fadeUI.ContainsKey( _target.name ) == false )
      {
        _fadeUI.Add( _target.name, cFadeUI ) ;
      }
      else
      {
        _fadeUI.Add( _target.name + (_fadeCount++).ToString(), cFadeUI ) ;
      }
    }

    if( bIncludeChildren == true )
    {
      // The array includes components on the target's own object besides the target itself. Since
      // keys are GameObject names, two fadeable components on one object share a key; without
      // bPlusList the later one replaces the earlier.
      Component[] objArray = _target.GetComponentsInChildren<Component>(true) ;

      for( int i = 0 ; i < objArray.Length ; i++ )
      {
        // The target was handled above; comparing by component skips only that one entry.
        if( _target ==  objArray[i] )
        {
          continue ;
        }

        if( IsFadeUIType( objArray[i] ) == true )
        {
          CFadeUI cFadeUI = new CFadeUI() ;
          cFadeUI._compTarget = objArray[i] ;
          cFadeUI._nStartTime = Time.time + fStartTime ;
          cFadeUI._nEndTime = Time.time + fStartTime + fPlayTime ;
          cFadeUI._bFadeIn = bActive ;

          if( bPlusList == false && _fadeUI.ContainsKey( objArray[i].name ) == true )
          {
            _fadeUI[objArray[i].name] = null ;
            _fadeUI.Remove( objArray[i].name ) ;
          }

          if( _fadeUI.ContainsKey( objArray[i].name ) == false )
          {
            _fadeUI.Add( objArray[i].name, cFadeUI ) ;
          }
          else
          {
            // Suffixed keys come from the same _fadeCount used for the target, so numbers stay
            // unique across the call.
            _fadeUI.Add( objArray[i].name + (_fadeCount++).ToString(), cFadeUI ) ;
          }
        }
        else
        {
          continue ;
        }
      }
    }

    return true ;
  }

  // 지정된 시간을 지웁니다.
  public void DeleteFadeUI( 
                              string UIName )
  {
    // As with the other Delete methods, removal goes by component names under _target, so suffixed
    // keys are left behind.
    if( SetUI( UIName ) == false )
    {
      return ;
    }

    Component[] objArray = _target.GetComponentsInChildren<Component>(true) ;

    for( int i = 0 ; i < objArray.Length ; i++ )
    {
      _fadeUI.Remove( objArray[i].name ) ;
    }
  }

  // 지정된 시간을 지웁니다.
  public void ClearFadeUI()
  {
    // Same copy-keys-then-remove pattern as ClearMovingUI, applied to the fade records and
    // _fadeListDestroy.
    List<string> listKey = new List<string>() ;

    foreach( string key in _fadeUI.Keys )
    {  
      listKey.Add( key ) ;
    }

    for( int i = 0 ; i < listKey.Count ; i++ )
    { 
      _fadeUI[listKey[i]] = null ;
      _fadeUI.Remove( listKey[i] ) ;
    }

    _fadeUI.Clear() ;
    listKey.Clear() ;

    for( int i = 0 ; i < _fadeListDestroy.Count ; i++ )
    { 
      _fadeListDestroy[i] = null ;
    }

    _fadeListDestroy.Clear() ;
  }

  // 끝나는 타이밍 이후 Fade 연출을 제거 리스트에 추가합니다
  private void UpdateFadeUI()
  {
    CFadeUI cFade ;
      
    // Finished and dead keys go to _fadeListDestroy and are removed after the loop.
    foreach( string key in _fadeUI.Keys )
    {
      cFade = _fadeUI[key] ;

      if( cFade == null || cFade._compTarget == null )
      {
        _fadeListDestroy.Add( key ) ;
      }
      // 끝나는 시간보다 현재 시간이 더 값이 클 경우 Fade가 끝남
      else if( cFade._nEndTime < Time.time )
      {
        // A finished fade-in leaves the full stored color on the component; a finished fade-out
        // switches its object off instead of leaving it at zero alpha.
        if( cFade._bFadeIn == true )
        {
          // A fade that ends before it launched has not read the stored color yet.
          if( cFade._bActiveLaunch == false )
          {
            // GetOriginalUIColor is read by the component's GameObject name.
            cFade._colorOriginal = GetOriginalUIColor( cFade._compTarget.name ) ;
          }

          // The type checks go in a fixed order, and only the first match is written, so a
          // component gets exactly one kind of color write.
          if( IsNGUIPanel( cFade._compTarget ) == true )
          {
            ( cFade._compTarget as UIPanel ).alpha = cFade._colorOriginal.a ;
          }
          else if( IsNGUIWidget( cFade._compTarget ) == true )
          {
            ( cFade._compTarget as UIWidget ).color = cFade._colorOriginal ;
          }
          else if( IsEZGUISpriteText( cFade._compTarget ) == true )
          {
            (cFade._compTarget as SpriteText).SetColor( cFade._colorOriginal ) ;
          }
          else if( IsEZGUISpriteRoot( cFade._compTarget ) == true ) 
          {
            (cFade._compTarget as SpriteRoot).SetColor( cFade._colorOriginal ) ;
          }
        }
        else
        {
          // Only the component's own object is switched off; its ancestors stay as they are.
          cFade._compTarget.gameObject.SetActive( false ) ;
        }

        _fadeListDestroy.Add( key ) ;
      }
      // 시작하는 시간보다 현재 시간이 더 값이 클 경우 Fade가 시작
      else if( cFade._nStartTime <= Time.time )
      {
        // The launch runs once: it activates the object and its ancestors, then prepares the alpha
        // for the chosen direction.
        if( cFade._bActiveLaunch == false )
        {
          cFade._bActiveLaunch = true ;

          cFade._compTarget.gameObject.SetActive( true ) ;
          for( Transform goParent = cFade._compTarget.transform.parent ; goParent != null; goParent = goParent.transform.parent )
          {
            goParent.gameObject.SetActive( true ) ;
          }

          if( cFade._bFadeIn == true )
          {            
            // A fade-in starts from transparent using the stored color's RGB, so nothing flashes
            // at full alpha on the first frame.
            cFade._colorOriginal = GetOriginalUIColor( cFade._compTarget.name ) ;

            if( IsNGUIPanel( cFade._compTarget ) == true )
            {
              ( cFade._compTarget as UIPanel ).alpha = 0 ;
            }
            else if( IsNGUIWidget( cFade._compTarget ) == true )
            {
              Color cColor = cFade._colorOriginal ;
              cColor.a = 0 ;
              ( cFade._compTarget as UIWidget ).color = cColor ;
            }
            else if( IsEZGUISpriteText( cFade._compTarget ) == true )
            {
              Color cColor = cFade._colorOriginal ;
              cColor.a = 0 ;
              (cFade._compTarget as SpriteText).SetColor( cColor ) ;
            }
            else if( IsEZGUISpriteRoot( cFade._compTarget ) == true ) 
            {
              Color cColor = cFade._colorOriginal ;
              cColor.a = 0 ;
              (cFade._compTarget as SpriteRoot).SetColor( cColor ) ;
            }

            // A stored alpha of 0 would make the whole fade invisible, so the target alpha is
            // raised to 1. This happens after the zero-alpha write, which used the unmodified
            // color.
            if( cFade._colorOriginal.a == 0 )
            {
              cFade._colorOriginal.a = 1 ;
            }
          }
          else
          {
            // A fade-out never reads a stored color here, so its target alpha is only forced to 1
            // when _colorOriginal.a is 0.
            if( cFade._colorOriginal.a == 0 )
            {
              cFade._colorOriginal.a = 1 ;
            }
          }    
        }

        float fPer ;

        // Fade-in uses the elapsed time and fade-out the remaining time, so alpha rises or falls
        // between 0 and the stored alpha as fPer moves between 0 and 1.
        if( cFade._bFadeIn == true )
        {
          fPer = CDefine.CalPercent( ( cFade._nEndTime - cFade._nStartTime ), ( Time.time - cFade._nStartTime ) ) ;
        }
        else
        {
          fPer = CDefine.CalPercent( ( cFade._nEndTime - cFade._nStartTime ), ( cFade._nEndTime - Time.time ) ) ;
        }

        // Only alpha changes while running. Widgets and sprites keep their current RGB, so a color
        // changed elsewhere during the fade is kept.
        if( IsNGUIPanel( cFade._compTarget ) == true )
        {
          ( cFade._compTarget as UIPanel ).alpha = fPer * cFade._colorOriginal.a ;
        }
        else if( IsNGUIWidget( cFade._compTarget ) == true )
        {
          // With a stored alpha of 0.8 and fPer 0.5 the widget's alpha becomes 0.4.
          Color cColor = ( cFade._compTarget as UIWidget ).color ;
          cColor.a = cFade._colorOriginal.a * fPer ;
          ( cFade._compTarget as UIWidget ).color = cColor ;
        }
        else if( IsEZGUISpriteText( cFade._compTarget ) == true )
        {
          Color cColor = (cFade._compTarget as SpriteText).color ;
          cColor.a = cFade._colorOriginal.a * fPer ;
          (cFade._compTarget as SpriteText).color = cColor ;
        }
        else if( IsEZGUISpriteRoot( cFade._compTarget ) == true ) 
        {
          Color cColor = (cFade._compTarget as SpriteRoot).color ;
          cColor.a = cFade._colorOriginal.a * fPer ;
          (cFade._compTarget as SpriteRoot).color = cColor ;
        }
      }
    }

    // Queued keys are removed only now, after the enumeration of _fadeUI has finished.
    for( int i = 0 ; i < _fadeListDestroy.Count ; i++ )
    {
      _fadeUI[_fadeListDestroy[i]] = null ;
      _fadeUI.Remove( _fadeListDestroy[i] ) ;
    }

    _fadeListDestroy.Clear() ;
  }

  // 안쓰는 애니메이션을 지우는 Update문
  private void UpdateAnimationUI()
  {
    // The index-based loop allows removal during the walk: RemoveAt shifts the next record into
    // nIndex, so the index advances only when a record is kept.
    CAnimationUI cAnimation ;
    int nIndex = 0 ;

    while( nIndex < _animationList.Count )
    {
      cAnimation = _animationList[nIndex] ;

      if( cAnimation != null )
      {
        // 만약 애니메이션이 끝났다면 지움
        if( AnimationIsPlaying( cAnimation._strUI_GO_NAME, cAnimation._strAnimationName ) == false )
        {
          // A record whose animation is no longer playing, checked by object name and clip name,
          // is dropped.
          _animationList.RemoveAt( nIndex ) ;
        }
        else
        {
          // Reset "Wrap Mode" - 보간 이상한 버그 수정 코드
          if( SetUI( cAnimation._strUI_GO_NAME ) == true )
          {
            // Each fadeable component has its current alpha or color read and written back
            // unchanged, first on the target and then on everything under it.
            if( IsNGUIPanel( _target ) == true )
            {
              float fSaveAlpha = ( _target as UIPanel ).alpha ;
              ( _target as UIPanel ).alpha = fSaveAlpha ;
            }
            else if( IsNGUIWidget( _target ) == true )
            {
              Color cSaveColor = ( _target as UIWidget ).color ;
              ( _target as UIWidget ).color = cSaveColor ;
            }
            else if( IsEZGUISpriteText( _target ) == true )
            {
              Color cSaveColor = (_target as SpriteText).Color ;
              (_target as SpriteText).SetColor( cSaveColor ) ;
            }
            else if( IsEZGUISpriteRoot( _target ) == true ) 
            {
              Color cSaveColor = (_target as SpriteRoot).Color ;
              (_target as SpriteRoot).SetColor( cSaveColor ) ;
            }

            // The array also holds the target's own components, so the target's value is written a
            // second time.
            Component[] objList = _target.GetComponentsInChildren<Component>(true) ;

            for( int i = 0 ; i < objList.Length ; i++ )
            {
              if( IsNGUIPanel( objList[i] ) == true )
              {
                float fSaveAlpha = ( objList[i] as UIPanel ).alpha ;
                ( objList[i] as UIPanel ).alpha = fSaveAlpha ;
              }
              else if( IsNGUIWidget( objList[i] ) == true )
              {
                Color cSaveColor = ( objList[i] as UIWidget ).color ;
                ( objList[i] as UIWidget ).color = cSaveColor ;
              }
              else if( IsEZGUISpriteText( objList[i] ) == true )
              {
                Color cSaveColor = (objList[i] as SpriteText).Color ;
                (objList[i] as SpriteText).SetColor( cSaveColor ) ;
              }
              else if( IsEZGUISpriteRoot( objList[i] ) == true ) 
              {
                Color cSaveColor = (objList[i] as SpriteRoot).Color ;
                (objList[i] as SpriteRoot).SetColor( cSaveColor ) ;
              }
            } 
          }
          // The index advances whether or not SetUI found the object, so a missing object leaves
          // its record in place without stalling the loop.
          nIndex++ ;
        }
      }
      else
      {
        // Null records are removed without advancing, for the same shifting reason as above.
        _animationList.RemoveAt( nIndex ) ;
      }
    }
  }

  // EZGUI에서 사용되는 고유 기능: 지정한 시간만큼 중간점이 채워지면서 재생이 됩니다. 
  public bool AddUISpriteFillAmount(  string UIName, 
                                      float fStartTime, 
                                      float fPlayTime, 
                                      float fBeforeFillAmount, 
                                      float fChangeFillAmount )
  {
    // The fill record stores the start and end fill values and the time window. Unlike the other
    // effects there is no bPlusList, so one object holds at most one fill record.
    if( SetUI( UIName ) == false )
    {
      return false ;
    }

    CUISpriteFillAmount cFillAmount = new CUISpriteFillAmount() ;
    cFillAmount._compTarget = _target ;
    cFillAmount._nStartTime = Time.time + fStartTime ;
    cFillAmount._nEndTime = Time.time + fStartTime + fPlayTime ;
    cFillAmount._fBeforeFillAmount = fBeforeFillAmount ;
    cFillAmount._fChangeFillAmount = fChangeFillAmount ;

    // An existing record under the object's name is deleted first, because Dictionary.Add throws
    // on a duplicate key.
    if( _spriteFillAmountList.ContainsKey( _target.name ) == true )
    {
      DeleteUISpriteFillAmount( UIName ) ;
    }

    _spriteFillAmountList.Add( _target.name, cFillAmount ) ;

    return true ;
  }

  /// <summary>
  /// The removal goes by the name passed in, not by _target.name; SetUI only decides whether
  /// anything is removed.
  /// </summary>
  public void DeleteUISpriteFillAmount( 
                                        string UIName )
  {
    if( SetUI( UIName ) == false )
    {
      return ;
    }

    _spriteFillAmountList.Remove( UIName ) ;
  }

  // 지정된 시간을 지웁니다.
  public void ClearUISpriteFillAmount()
  {
    // Same copy-keys-then-remove pattern as the other Clear methods, here for fill records and
    // _spriteFillAmountListDestroy.
    List<string> listKey = new List<string>() ;

    foreach( string key in _spriteFillAmountList.Keys )
    {  
      listKey.Add( key ) ;
    }

    for( int i = 0 ; i < listKey.Count ; i++ )
    { 
      _spriteFillAmountList[listKey[i]] = null ;
      _spriteFillAmountList.Remove( listKey[i] ) ;
    }

    _spriteFillAmountList.Clear() ;
    listKey.Clear() ;

    for( int i = 0 ; i < _spriteFillAmountListDestroy.Count ; i++ )
    { 
      _spriteFillAmountListDestroy[i] = null ;
    }

    _spriteFillAmountListDestroy.Clear() ;
  }
}
