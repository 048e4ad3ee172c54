using System;
using UnityEngine;
using System.Collections.Generic;

public struct stHittedSkill
{
    /// <summary>
    /// max counts the hit kinds rather than naming one, so new kinds go before it.
    /// </summary>
    public enum e_HittedSkill
    { skill, critical, normal, max }
    public int Skill_ID; // 히트된 스킬의 아이디
    public int Hit_Count;    // 맞은 수
    public float End_Time;  // Hit 카운트 끝나는 시간
}

// 메일 정보
public struct stMailInfo
{
	public long mail_serial;
	public long userId;
	public long sender_userId;
	/// <summary>
	/// False marks ordinary mail, true marks mail sent by an operator.
	/// </summary>
	public bool receiveType; // 우편타입. 일반우편 FALSE; 운영자 우편 TRUE
	public eContentType type;
	public int contents_index;
	public int wGroup_index;
	public int limit_day;
	public int item_index;
	public int item_value;
	/// <summary>
	/// Reference type inside a struct, so copies of the struct share one list and it is null until
	/// assigned.
	/// </summary>
	public List<int> idxList;
	public int itemQuantity;
	public string title;
	public short m_nKey;
	public bool state;
	public DateTime sendTime;
};

// 우편 보상
public struct stMailReward
{
    public stGachaElement.e_GachaRewardType type;    // 보상 종류
    public int amount;   // 보상 양
}

public struct stWeeklyReward
{
    public int eventId;  // 이벤트 ID
    public stGachaElement.e_GachaRewardType type;    // 이벤트 종류
    public int amount;   // 최종 보상 양
    public List<stDailyReward> dailyRewardList;     // 일일 보상리스트
}

public struct stMapInfo
{
    public int index;    // 인덱스
    public string res;    // 리소스명
    public ushort level;    // 레벨
    public ushort stage;    // 스테이지 레벨
    public int moveIndex;    // 이동할 인덱스
    public string stageName;  // 스테이지명
    public string textureRes;  // 배경 리소스명
    public string addRes;  // 추가 리소스명
    public e_Type type;   // 타입
    public byte openLvl;  // 오픈 레벨
    public short needHeartCount;  // 입장 티켓 수
    public byte monsterLvl;  // 몬스터 레벨
    public short boostHeartCount;  // 가동 하트 수
    public short bossKillHeartCount;   // 보스 하트 수
    public short gemDropPer;  // 젬 드랍 비율
    public float expPer;	// 경험치 비율
    public float extraPer;
    public byte repeatTS; // 반복 수
    public int npcIndex;  // NPC 인덱스
    public int nextIndex;  // 다음 맵 인덱스
    public int moveTownIndex;  // 마을 이동 인덱스
    public int extraIndex;
    public Vector3 startPos; // 시작 포지션
    public Vector3 CameraRot; // 카메라 회전
    public float CameraZpos; // 카메라 Z위치
    public float limitZoom; // 제한 줌
    public string Bgm, finishBgm, ambience;	// BGM 사운드 파일명
    public string wGroupID, monsterRandomTable;  // 웨이브 그룹, 몬스터 랜덤 그룹
    public List<string> randomEnemySet, freeEnemySet;  // 고정 웨이브 그룹, 랜덤 웨이브 그룹
    /// <summary>
    /// Only 0, 1 and 2 carry meaning here: no tutorial, play the tutorial on this map, or play it
    /// while moving between maps.
    /// </summary>
    public byte needTutorialPlay;                      // 튜토리얼을 플레이시켜줘야하는 맵인지 (0:아니다, 1:튜토리얼 플레이시켜주는 맵이다, 2:맵이동하면서 튜토리얼 플레이)
    public byte checkPoint;
    public bool farming;
    public bool ridingFarming;
    public bool RepresentMap;
    public int nMapID { get { return index; } }
    public e_Type nPlayType { get { return type; } }
    public ushort nChapter { get { return level; } }
    public ushort nStepCount { get { return stage; } }
    public int mapIndex { get { return index; } }
    public int moneyKind;
    public byte roomAlligment;

	/// <summary>
	/// Values run from 0 in declaration order, so adding a type in the middle shifts every later
	/// one.
	/// </summary>
	public enum e_Type
	{
		normal,  // 일반
		survival, // 서바이벌
		pvp, // PVP
		pve_normal, // 기본형
		pve_gauge, // 게이지
		pve_cooltime, // 쿨타임
	};
};
public struct stSoundTable
{
    /// <summary>
    /// Starts null in a default struct and must be created before use.
    /// </summary>
    public Dictionary<string, string> data;
    public int id;
}
public struct stPVPSeason
{
    public int sesionId;         // 시즌 ID
    /// <summary>
    /// Rank is a code, not a place: 0, 1, 2 and 3 stand for the top 5, 10, 50 and 100 cutoffs.
    /// </summary>
    public byte rank;         // 랭킹 ( 0:5위 기준 / 1:10위 기준 / 2: 50위 기준 / 3:100위 기준 )
    public List<stMailReward> rewardList;   // 보상 리스트
}

public struct stMaterialPercent
{
	public int index;       // 인덱스
	public byte farmingrate;  //  농장
	public byte dungeonrate;  //  토벌대
	public int questid;     //  퀘스트 ID
};

public struct stMapRegen
{
	public string monsterId;  // 몬스터 아이디
	public float delay; // 지연시간
    public string remarks;    // 차이 유무
	public bool motionDelay;  // 모션지연
    public e_MoveAI oldAI; // 이전 AI
    public e_PathAction pathAction; // 패스 액션

    public Vector3 pos; // 몬스터 좌표
    public float extraValue;

    public float rotY; // 회전 방향(Y축 기준)
    public e_MoveAI setAI; // 몬스터 이동타입
	public string pathOption;   // 패스 옵션
    public int spawnCount;  // 스폰 마리 수
    public Vector3 checkPoint; // 체크포인트
    public string communication; // 몬스터 말풍선 대사

    public enum e_RegenType
    {
        /// <summary>
        /// Values are set explicitly, so the numbers stay fixed even if entries are reordered.
        /// </summary>
        reSpawn = 0,    // 재젠 유무
        spawn = 1,
        once = 2,
    };

    public enum e_MoveAI
    {
        none,
        moveDown,
        path,
        patrol,
        roaming,
        reTarget,
    };

    public enum e_PathAction
    {
        none,
        stop,
        attack,
        remove,
        skill,
        moveAIChange,
        moveRegenPoint,
        etc,
    };
}

public struct stMonsterSkill
{
    public int Skill_ID; // 몬스터 스킬 ID
    public e_Type Type; // 스킬타입
    public string Skill_Animation_Name; // 사용할 스킬 이름
    public string Skill_Relation_Name;    // 연관된 스킬 이름
    public int Relation_Skill_ID; // 연관 스킬 ID
    public float Skill_Delay; // 스킬 딜레이 시간( 랜덤하게 돌때 사용)
    public float Range_Pos; // (범위 포지션)
    public byte Exit_Type;  // 퇴장할 수 있는 스킬 유무
    public byte NextButtonFlag;    // 다음 버튼으로 점프할 수 있는 버튼인지 알려준다
    public float StateTime; // 스킬에 영향을 주는 시간(Not Tween)
    public e_Option Option_Type;  // 옵션 타입
    public float Option_Damage; // 옵션 데미지
    /// <summary>
    /// These lists start null in a default struct, so each must be assigned before it is read.
    /// </summary>
    public List<int> Use_Percent;   // 사용 가능한 퍼센트
    public string Particle_Name;    // 파티클 이름
    public List<int> NextProperty;  // 다음 상태( 연속 )
    public List<string> NextSkill_Name; // 다음 Skill 애니메이션 이름 ( 연속 )
    public List<float> NextSkill_Delay; // 다음 Skill 발동전 딜레이
    public List<Vector3> MoveTarget; // 이동해야할 이동목표
    public float ImmuneDamage; // 무적(데미지 경감율 %)
    public string MonsterName; // 몬스터 이름
    public float Time_Property; // 상태 시간
    public float TweenAnimeTime;    // 트윈을 사용하는 애니메이션 시간
    public float MoveTargetDist;    // 몬스터의 경우 상대의 거리를 기준으로 이동하는 애니메이션이 있기 때문에. 목표지점의 근처갈 거리계산
    public byte Aura_Type;  // 오라 적용 타입
    public byte Aura;   // 오라 사용여부
    public float Recovery_Super_Armor; // 슈퍼아머가 끊나면 회복된다
    public float extraValue;
    /// <summary>
    /// Holds three timers, one per aura particle effect.
    /// </summary>
    public List<float> Aura_Cool_Timer; // 오라 쿨타이머(파티클이펙트) (3개임)

    public enum e_Type
    {
        /// <summary>
        /// Values up to 39 are explicit; Escape and Disappear follow implicitly as 40 and 41.
        /// </summary>
        none = 0, // 없음
        walkRunChange = 1,  // 방향을 바꿀 수 있다 ( 이후 무조건 애니메이션 다시 지정)
        walkRunChangeRandom = 2, // 방향을 바꿀 수 있다(이후 확률에 따라해야한다, 각각 다를 수 있다)
        rushAttack = 3,     // 돌진 공격
        rushEndDisappear = 4,   // 돌진 후 사라지기
        rushAttackEndDisappear = 5, // 돌진 공격 후 사라지기. ( 정해진 지역으로 이동 하면서, 애니메이션이 끝날 때 사라진다, 크기가 변하거나 돌진공격이 끝나고 사라지지 않는다 )
        throwStone = 6, // 돌 던지기(원거리 공격)
        waveInvoke = 7,     // 파도 소환
        waveStop = 8,   // 파도 멈추기
        move = 9,   // 이동
        rushReturn = 10,  // 돌진후 돌아오기
        swim = 11,  // 수영
        jump = 12,  // 점프
        teleport = 13,  // 순간 이동
        stunFall = 14,  // 스턴(넘어짐)
        defence = 15, // 방어, 가드
        superArmor = 16,    // 슈퍼아머 (경직 없음 / 넉백 미미한 반응)
        run = 17,   // 달리기
        walk = 18,  // 걷기
        normalAttackImmune = 19,  // 기본 공격 무적(데미지만 들어오고 다른 경직, 넉백 없음)
        attackEscapeAndDisappear = 20,  // 공격 후 도망간다
        superArmorWeekPoint = 21,   // 슈퍼아머 약점(어느정도 사이즈 내에서 들어오는 공격은 슈퍼아머 타입으로)
        selfDestruct = 22,  // 일정 시간 이후 자폭한다
        explosion = 23, // 일정범위로 이펙트 표시 이후 폭발한다
        attackPlayer = 24,  // 플레이어를 공격한다.
        attackObject = 25,  // 건축물을 공격한다.
        attackAnything = 26,    // 건축물, 플레이어 모두 공격한다.
        groggy = 27,        // 그로기, 특정 조건에 의해 상태가 변화 시킨다, 스킬의 끝 쿨 타이머를 초기화 시킨다.
        escapeAndDisappear = 28,        // 도망 이후 사라진다, 일정시간 체류한 후 사라진다(이미 사라진것 도망은 안간다.)
        questTarget = 29,       // 퀘스트가 이 몬스터를 잡아야할 경우
        damagePercentImmune = 30,   // 피해 %감소(고정값)
        linkImmune = 31,    // 링크 무효화
        knuckbackImmune = 32, // 넉백 무력화
        optionImmune = 33,    // Option 무력화
        stunOptionImmune = 34,  // 스턴 옵션 무력화
        unbeatableOn = 35,  // 불사 On
        unbeatableOff = 36, // 불사 Off
        onlyWeakpointDamageOn = 37, // 굴곡 On
        onlyWeakpointDamageOff = 38, // 굴곡 Off
        rushAction = 39,
        /// <summary>
        /// Implicitly 40 and 41; inserting an entry above would renumber them.
        /// </summary>
        Escape,
        Disappear,

        /// <summary>
        /// Sentinel values kept far above the regular range so the regular types can grow without
        /// colliding.
        /// </summary>
        nextChange = 999,   // 다음으로 변경가능한 GPT 스킬 타입
        delay = 9999,   // GPT에 딜레이만 주기 위한 GPT 스킬 타입
    };

    // 몬스터 옵션
    public enum e_Option
    {
        /// <summary>
        /// Values are explicit, so reordering the entries keeps their numbers.
        /// </summary>
        none = 0,   // 없음
        stune = 1,  // 스턴
        freeze = 2,    // 냉각
        electricShock = 3, // 감전
        slow = 4,   // 속박
        dotDamage = 5, // 도트 데미지
        chaos = 6, // 혼란
        restraint = 7, // 구속
    };
};

public struct stShopPrice
{
	public int index;  // 상품 인덱스
	public string price_res; public string resJP;  // 가격 리소스
	public int shopPriceIndex { get { return index; } }
	public int cashEA { get { return itemquan; } }
	public int bonusCashEA;
	public string name;
	/// <summary>
	/// One price string per country because each formats prices differently.
	/// </summary>
	public string price_resUS, price_resIZ, price_resID, price_resKR;  // 가격 리소스 - 나라에 따른 가격기입방식이 다름.

	public int price_gem;  // 젬 가격
	public int itemquan;  // 획득 젬 수치 or 소모 젬 수치.
	public int buycount;  // 구입 가능 횟수 - 아이템 구매시 사용.
	public int recentamout;  // 구입 후 여분의 양 - 아이템 구매시 사용.
	/// <summary>
	/// Meaning depends on whether the item is being obtained or bought.
	/// </summary>
	public int subnext_price;  // 가격 수치 - 획득/구입 상황에 따라 다르게 사용.	
	public int selltime;  // 판매 시간 - 아이템 획득 상황에 사용.
    public int item_inquan; // 지급되는 아이템이다.
	public int tag_subnext;  // SUBNEXT와 연결된 Item Type.  아이템 판매 상품에 사용.

	// 이벤트 젬 관련 사용.
	public CItemInfo.e_EventType eType;
	public int iInQuan1;
	public int iGemOrGold;
	public int eventindex;
	// Kakao Start Subject Code.
	public string kakao_start_subject_en;
	public string kakao_start_subject_ko;
	public string kakao_start_subject_jp;
	public string kakao_start_subject_ja;
	public string kakao_start_subject_zh;
};

public struct stQuestReward
{
	public E_QUEST_REWARD rewardtype;  // 퀘스트 보상 타입
	public int quan;  // 젬 개수.
};

public struct stMissileInfo
{
    public string MotionName;   // 모션 이름
    public float CoolTime;      // 발사 쿨타임
    public byte MissileShotNum; // 미사일 발사 개수
    public float MissileAngleOffset;    // 미사일 발사 각도
    public float MissileOneDelayFrame;    // 미사일 발사 간격
    /// <summary>
    /// A value of 1 means one shot per second, ending with the motion.
    /// </summary>
    public float ShotCountMotionSpeed; // 발사 회수마다 모션속도 변경  기본('1') 1초 발사(모션종료)
    public e_Direction ShotType;   // 방향(플레이어, 1차원상에서 같은 라인, 모든 방향 22.5)
    public Vector3 ShotOffset;  // 발사시 Offset
    public Vector3 ShotExtraOffset;
    public e_Type MissileType;  // 미사일 타입( 직선, 곡선 )
    public string MissileParticle;   // 미사일 이펙트
    public string MissileExplosionEffectName;  // 폭발 이펙트 이름
    public string MissileExtraEffectName;
    public float MissileMoveSpeed;  // 이동 속도
    public float MissileScale;  // 미사일 스케일
    public float MissileGravity;    // 중력
    public float MissileExplosionRange; // 적을 만날경우 폭발하는 범위
    public float MissileExplosionEffectRange; // 이펙트 범위
    public int TargetCount; // 관통 수
    public float MaxRange;  // 미사일 사거리
    /// <summary>
    /// Raises the missile slightly in flight so touching an enemy weapon does not play the hit
    /// sound and effect a second time.
    /// </summary>
    public float MinRange;  // 미사일이 날아가는 도중 살짝 높이를 높여, 적의 무기에 닿으면서 발생하는 소리와 이펙트를 없애기 위해. 이유는 플레이어 적의 공격이 나가게 되면 소리와 Hit이 2번 별생
    public float MaxHeight; // 최고점 게산
    public e_Destroy DestroyType;   // 소멸 가능 유무( 적을 만나거나, 벽 등등 ) * 정확히는 폭발)

    // 미사일 타입
    public enum e_Type
    {
        straight, // 직선
        trajectory, // 곡선
        parabola,
    };

    // 미사일 발사 방향
    public enum e_Direction
    {
        player, // 플레이어
        front,  // 한 방향
        target, // 여러방향
        none,
    };

    // 소멸 가능 여부
    public enum e_Destroy
    {
        possible, // 가능
        impossible, // 불가능
        /// <summary>
        /// Like impossible, except that walls still do not destroy it.
        /// </summary>
        impossibleImmuneWall,  // 벽은 소멸되지 않는다.
    };
};

public struct stWaveInfo
{
    public enum e_RandomPlace
    {
        locked,    // 고정된 지역
        random,      // 랜덤 지역
        random_place,  // 모두다 해당되는 지역에 있어 함께 출현함
    };

    public enum e_RemoveMonster
    {
        keep,   // 기존 몬스터는 남겨둔다.
        remove,     // 남겨둔 패스의 몬스터 제거
        dieAll,
    };

    public int OccurrenceRate;   // 웨이브 발생 확률
    /// <summary>
    /// 0 is fixed and 1 is random; 2 adds random staging.
    /// </summary>
    public e_RandomPlace setCheckPointType;     // 체크 포인트 설정(0:고정형 1:비고정형 (랜덤 연출 -> 2 추가)
    public List<string> checkPoint;    // 웨이브 체크 포인트
    public List<int> monsterID_List;   // 몬스터 존재 리스트
    /// <summary>
    /// Only one wave may be picked when the condition holds; distance is checked along one axis
    /// only.
    /// </summary>
    public byte RandomCondition;   // 조건이 맞으면 랜덤하게 뽑는다 (1개만 나와야함), 특정 NPC가 지나가면(첼린지 매그너스), 거리기준으로 1D에서만 체크
    /// <summary>
    /// While waves run from this info, exceeding this wait time ends the wave.
    /// </summary>
    public float Time_Treshold;   // 유효 시간( waveInfo로 웨이브를 돌리는 도중에 대기 시간 초과시 Wave 종료)
    public e_RemoveMonster wavePathRemove;   // 기존의 패스에 있는 몬스터 제거 선택옵션
    public ushort offsetRigidOption;   // 재젠 시간
};
