using UnityEngine;

public class Defines {
	public static readonly string ENCRYPT_KEY_STRING = "ENCRYPTION_KEY_PLACEHOLDER";	//암호화에 사용할 키.

	public const string CLIENT_VERION = "0.0.1";
	/// <summary>
	/// Because this is const, code that branches on it is fixed when the game is compiled, so
	/// changing it takes effect only after a rebuild.
	/// </summary>
	public const bool	ADMOB_TEST = false;		// admob 테스트 여부. (true면 배너 가격 변경됨. 즉. 테스트할 떄는 true, 배포 할 때는 false)
	
    // 용량 범위 표기용 숫자
	public const int	MEGA_BYTE = 1048576;	// 1메가
    public const int    MAX_PERCENT = 100;
    public const int    MIN_PERCENT = 0;

    // 유저 초기값
    public const int	START_USER_GOLD = 0;
    public const int    START_USER_ACCEPTGOLD = 0;
    public const int    START_USER_ACCEPTGOLD_COOLTIME = 600;   // 획득 가능한 시간을 산출하기 위한 쿨타임(10분)
    public const int	START_USER_DIA = 0;
	public const bool 	START_USER_ISHOME = false;
	public const int	START_USER_JOB = 1;
	public const int	START_USER_SELECT_JOB_COOTIME = 0;
	public const int	START_USER_JOB_LEVEL = 1;
	public const int	START_USER_PTJOB = 0;
	public const int	START_USER_PTJOB_LEVEL = 1;
	public const int	START_USER_CAT = 1;
	public const int	START_USER_CAT_LOVE = 50;
	public const int	START_USER_CAT_PLAY = 0;
	public const int	START_USER_CAT_LOVE_COOLTIME = 600;
	public const int	START_USER_CAT_COSTUME = 0;
	public const int	START_USER_CATPLAY_COOLTIME = 600;
	/// <summary>
	/// 60 * 60 * 24 = 86400 seconds, which is one day.
	/// </summary>
	public const int	START_USER_CATCAFE_COOLTIME = 60 * 60 * 24;
	public const int	START_USER_CAT_ALLPLAY_COUNT = 0;
	public const int	START_USER_TOUCH_COUNT = 0;
	public const int	START_USER_TOUCH_COOLTIME = 0;
	

    public const int	MAX_FURNITURE_COUNT	=	20;            // 가구 최대 갯수
	public const int	MAX_CAT_COUNT		=	19;				// 고양이 최대 개체수
    public const int    MAX_JOB_LEVEL = 10;             // 직장 최대 레벨
	public const int	MAX_PTJOB_LEVEL = 10;				// 알바 최대 레벨

	public const float	SPEECH_TIME = 10.0f;                // 말풍선 제공시간
	public const int	MAX_CAT_PLAY_COUNT = 3;			// 하루에 놀아 줄 수 있는 최대 횟수
	public const int	CAT_LOVE_PER_COOLTIME = 5;		// 고양이 애정도 쿨타임 하나 당 주는 애정도

	public const int	MAX_CAT_TOY_COUNT = 8;				// 장난감 갯수.
	public const int	MAX_MISSION_OPEN_CONDITION_COUNT = 5;	// 미션 오픈 조건 최대 갯수
	public const int	MAX_MISSION_REPLY_COUNT = 3;			// 미션 보기 UI 내 최대 답장 갯수
	public const int	MAX_CAT_GOOD = 5;					// 고양이 호감도 최대값.
	public const int	MIN_CAT_GOOD = 1;					// 고양이 호감도 최소값.
	public const int	CAT_PLAY_LOVE = 100;				// 고양이와 놀았을 때 주는 애정도
	public const int	CAT_DECREASE_DEPRESSED_COST = 30;	// 우울증 고양이 우울증 회복에 필요한 요구 금액
	public const int	MAX_CAT_MISSION_CONTEXT_COUNT = 3;	// 미션 말풍선 최대 갯수
	public const int	MAX_CAT_MISSION_REPLY_COUNT = 3;	// 미션 말풍선 중 플레이어 말풍선 갯수
	public const int	CAT_PRODUCE_DIA = 1;				// 고양이가 생산하는 다이아 갯수
	public const int	MAX_MISSION_CATEGORY = 5;			// 미션 최대 카테고리
	public const int	MAX_DIARY_CONTEXT_COUNT = 8;		// 최대 일기 줄 수
	public const ulong	SHARE_CAT_DIA_COST = 50;			// 친구 고양이 공유 시 소모 다이아

	public const int	MAX_TOUCH_ANGRY_COUNT = 3;		// 고양이 화남 상태로 가기 위한 터치 횟수
	public const int	MAX_HIDE_FURNITURE_COUNT = 6;		// 숨겨진 가구 중 최대 보상 수령 횟수
	public const int	FIND_CAT_REWARD_COUNT = 3;		// 숨겨진 고양이 찾기 보상 최대 횟수
	public const int	RECOVERY_DEPRESSION_CAT_LOVE = 10;		// 우울증 회복 후 부여할 고양이 애정도.
	public const int	CAT_STATE_ANGRY = 1;				// 고양이 감정 분노
	public const int	CAT_STATE_NORMAL = 61;			// 고양이 감정 일반
	public const int	CAT_STATE_LOVE = 81;				// 고양이 감정 애정
	public const int	CAT_STATE_HAPPY = 100;			// 고양이 감정 기쁨

	/// <summary>
	/// Each MIN cooltime is paired with a MAX cooltime, here 30 and 40, and the MIN should not be
	/// larger than its MAX.
	/// </summary>
	public const int	MAX_CAT_ANI_COOLTIME = 40;		// 고양이 최대 애니메이션 쿨타임
	public const int	MIN_CAT_ANI_COOLTIME = 30;		// 고양이 최소 애니메이션 쿨타임
	public const int	MAX_CAT_EMO_COOLTIME = 40;		// 고양이 최대 감정표현 쿨타임
	public const int	MIN_CAT_EMO_COOLTIME = 30;		// 고양이 최소 감정표현 쿨타임

	public const int	MAX_AD_UI_COUNT = 2;				// 광고 최대 보상 UI 갯수
	public const int	MAX_EXCHANGE_UI_COUNT = 1;		// 교환 최대 보상 UI 갯수
	public const int	MAX_ITEM_UI_COUNT = 4;			// 최대 보상 UI 갯수

	public const int 	MAX_CATCAFE_BUTTON_COUNT = 3;	// 고양이카페 최대 버튼 갯수
	public const int	MAX_CATCAFE_PERCENTAGE_COUNT = 5;	// 고양이 카페 가구 보상 후보 렌덤 확률 최대 갯수.
	/// <summary>
	/// 60 * 60 * 2 = 7200 seconds, which is two hours.
	/// </summary>
	public const int	CATCAFE_COOLTIME_REDUCE = 60 * 60 * 2; // 고양이 카페 쿨타임 감소 시간.

	/// <summary>
	/// One billion fits in an int, whose maximum is 2147483647, but a value past that would need a
	/// wider type.
	/// </summary>
	public const int	REBIRTH_GOLD = 1000000000;		// 윤회 골드 요구치
	public const int	REBIRTH_DIA = 10000;				// 윤회 다이아 요구치

	public const int	MIN_HIDE_CAT_TOUCH_COUNT = 3;	// 감춰진 고양이의 최소 터치 횟수
	public const int	MAX_HIDE_CAT_TOUCH_COUNT = 16;	// 감춰진 고양이의 최대 터치 횟수
	public const int	MAX_DIARY_CATEGORY_COUNT = 2;		// 일기 최대 카테고리 수
    public const int    MIN_CAT_ANI_FOR_TOY_COUNT = 5 ;        // 장난감 낚시대 애니메이션 종료를 위한 최소 카운트
}
