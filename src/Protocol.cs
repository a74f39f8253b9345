/*
 * Defines the request codes the client sends to the SmartFoxServer game server as a fixed set of
 * Protocol instances. Each instance pairs a numeric string key with a readable description and a
 * few per-request flags. Every instance is created once as a static readonly field, and GetValues
 * and GetByKey read them back through the enhanced-enum base class helpers. Callers pick an
 * instance and call Send with a callback and an optional SFSObject payload. Send logs the outgoing
 * call for most protocols, then passes the key, payload, callback and stored flags to
 * NetworkManager.Instance, which does the transmission. The flags are set in the constructor and
 * are readonly afterwards.
 */
using UnityEngine;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Core;

/// <summary>
/// Enhanced enum with a string key and a string value. The base constructor receives the protocol
/// key, which is the code handed to NetworkManager, and its description. The static helpers further
/// down read instances back through the base rather than keeping their own list.
/// </summary>
public class Protocol : EnhancedEnum.EnumBaseType<Protocol, string, string>
{
    /// <summary>
    /// Byte-backed, with explicit values 0 to 3, so casting to byte yields exactly those numbers.
    /// Keep existing values stable if anything stores them or sends them.
    /// </summary>
    public enum BuyType : byte
    {
        GOLD    = 0,
        CASH    = 1,
        BUDDY   = 2,
        HONOR   = 3,
    }

    /// <summary>
    /// Callback shape for responses: a success flag, the response SFSObject and a ResultCode. Send
    /// hands the handler straight to NetworkManager, so every handler passed to Send must match
    /// this signature.
    /// </summary>
    public delegate void OnSFSEvent(bool isSuccess, SFSObject sfsObject, ResultCode rCode);


    /// <summary>
    /// Private, unlike the other flags, and read only by Send, which forwards it to
    /// NetworkManager.Send immediately after IsTownEnter.
    /// </summary>
    readonly bool isShowLoading;

    /// <summary>
    /// Flags fixed at construction. Send forwards IsTownEnter, IsResponse and IsUDP together with
    /// the private isShowLoading.
    /// </summary>
    public readonly bool IsTownEnter;
    public readonly bool IsCloseLoading;
    public readonly bool IsResponse;
    public readonly bool IsUDP;

    /// <summary>
    /// Only key, value and isTownEnter are required. The trailing flags default to loading shown,
    /// loading closed and response expected. They are positional, so REQUEST_PING's (true, false,
    /// false, false) reads as IsTownEnter true, isShowLoading false, IsCloseLoading false and
    /// IsResponse false.
    /// </summary>
    public Protocol(string key, string value, bool isTownEnter, bool isShowLoading = true, bool isCloseLoading = true, bool isResponse = true, bool isUDP = false)
        : base(key, value)
    {
        IsTownEnter = isTownEnter;
        this.isShowLoading = isShowLoading;
        IsCloseLoading = isCloseLoading;
        IsResponse = isResponse;
        IsUDP = false;
    }

    #region Static Values.
    /// <summary>
    /// Startup entries pass isTownEnter false and isShowLoading false, which leaves IsCloseLoading
    /// and IsResponse at their default of true.
    /// </summary>
    public static readonly Protocol LOGIN_SERVER_INFO 					= new Protocol("1", "로그인 서버 확인", false, false);
    public static readonly Protocol SERVER_SYNC_TIME 					= new Protocol("2", "서버 시간 동기화", false, false);
    public static readonly Protocol RESOURCE_VERSION 					= new Protocol("3", "리소스 버전 확인", false, false);
    public static readonly Protocol PUBLIC_MESSAGE 						= new Protocol("5", "전체 메시지", false, false);
    
    /// <summary>
    /// From here, entries that give only isTownEnter keep every defaulted flag: loading is shown,
    /// loading is closed and a response is expected.
    /// </summary>
    public static readonly Protocol USER_INFO 							= new Protocol("11", "계정(유저) 정보", false);
    public static readonly Protocol CHARACTER_LIST 						= new Protocol("12", "캐릭터 정보리스트 요청", false);
    public static readonly Protocol CREATE_CHARACTER 					= new Protocol("13", "캐릭터 생성", false);
    public static readonly Protocol DELETE_CHARACTER 					= new Protocol("14", "캐릭터 삭제", false);
    public static readonly Protocol BUY_CHARACTER_SLOT 					= new Protocol("15", "캐릭터 슬롯 구매", false);

    public static readonly Protocol USER_CHANGE_MAIN_CHAR 				= new Protocol("16", "대표 캐릭터 설정", false);
    public static readonly Protocol JOIN_GAME_MAP 						= new Protocol("17", "게임 시작_게임맵에 입장(월드접속)", false);
    public static readonly Protocol REJOIN_GAME_MAP 					= new Protocol("18", "캐릭터 게임맵 재입장(월드접속)", false);

    /// <summary>
    /// Item entries pass isTownEnter true. A second argument of false, as on ITEM_LINK and
    /// ITEM_USE_GAME, turns off isShowLoading only, so IsCloseLoading and IsResponse stay true.
    /// </summary>
    public static readonly Protocol BUY_ITEM 							= new Protocol("19", "아이템 구매 요청(일반,캐쉬,레전드)", true);
    public static readonly Protocol PURCHASE_ALL_CASH_ITEM 				= new Protocol("20", "캐쉬 아이템 한번에 구매 (코스튬)", true);
    public static readonly Protocol ITEM_MOVE 							= new Protocol("21", "아이템 이동 및 탈착", true);
    public static readonly Protocol ITEM_SELL 							= new Protocol("22", "아이템 판매", true);
    public static readonly Protocol ITEM_LINK 							= new Protocol("23", "인게임 아이템 링크", true, false);
    public static readonly Protocol ITEM_USE_GAME 						= new Protocol("24", "인게임아이템 사용", true, false);
    public static readonly Protocol ITEM_USE_FEATHERS 					= new Protocol("25", "깃털아이템 사용", true);
    public static readonly Protocol ITEM_USE_INVEN 						= new Protocol("26", "인벤아이템 사용", true, false);

    public static readonly Protocol FRIEND_SEARCH 						= new Protocol("27", "친구검색", true);
    public static readonly Protocol FRIEND_REQUEST 						= new Protocol("28", "친구신청", true);
    /// <summary>
    /// The three-flag form (true, true, false) shows loading but sets IsCloseLoading false. List
    /// queries such as FRIEND_LIST, MAIL_LIST, DAILY_QUEST_LIST and ACHIEVE_LIST use this pattern.
    /// </summary>
    public static readonly Protocol FRIEND_REQUEST_LIST 				= new Protocol("29", "친구신청리스트", true, true, false);
    public static readonly Protocol FRIEND_REQUEST_PROC 				= new Protocol("30", "친구신청처리", true);
    public static readonly Protocol FRIEND_LIST_COSTUME 				= new Protocol("31", "친구목록코스튬", true);
    public static readonly Protocol FRIEND_INFO 						= new Protocol("32", "친구정보", true);
    public static readonly Protocol FRIEND_LIST 						= new Protocol("33", "친구목록", true, true, false);
    public static readonly Protocol FRIEND_DELETE 						= new Protocol("34", "친구삭제", true);
    public static readonly Protocol FRIEND_SEND_BUDDY 					= new Protocol("35", "친구버디보내기", true);
    public static readonly Protocol FRIEND_RANDOM 						= new Protocol("36", "랜덤 친구 찾기", true);

    public static readonly Protocol KAKAO_FRIEND_INVITE 				= new Protocol("37", "카카오톡 초대하기", true);
    public static readonly Protocol KAKAO_FRIEND_CHEER 					= new Protocol("38", "카카오톡 응원하기", true);
    public static readonly Protocol KAKAO_FRIEND_REMAIN 				= new Protocol("39", "카카오톡 잔여정보 조회", true, true, false);
    public static readonly Protocol KAKAO_FRIEND_INFO 					= new Protocol("40", "카카오톡 친구정보 조회", true);
    public static readonly Protocol KAKAO_FRIEND_BATTLE_START 			= new Protocol("41", "카카오톡 친구대전시작", true);
    public static readonly Protocol KAKAO_FRIEND_BATTLE_END 			= new Protocol("42", "카카오톡 친구대전종료", true);

    public static readonly Protocol LEAGUE_JOIN 						= new Protocol("43", "리그참가", true);
    public static readonly Protocol LEAGUE_TABLE 						= new Protocol("44", "리그테이블 조회", true);
    public static readonly Protocol LEAGUE_RANKING 						= new Protocol("45", "리그순위변화 조회", true);
    public static readonly Protocol LEAGUE_BATTLE_START 				= new Protocol("46", "리그도전하기 시작", true);
    public static readonly Protocol LEAGUE_BATTLE_END 					= new Protocol("47", "리그도전하기 종료", true);
    public static readonly Protocol LEAGUE_BATTLE_HISTORY 				= new Protocol("48", "리그대전 기록", true);
    public static readonly Protocol LEAGUE_RESULT 						= new Protocol("49", "리그정산 결과", true);
    public static readonly Protocol LEAGUE_FINISH 						= new Protocol("50", "리그정산 완료", true);

    public static readonly Protocol SKILL_LEARN 						= new Protocol("51", "스킬 배우기", true);
    public static readonly Protocol SKILL_SLOT_CHANGE 					= new Protocol("52", "스킬 슬롯 변경", true);

    public static readonly Protocol MAIL_LIST 							= new Protocol("53", "메일 리스트 조회", true, true, false);
    public static readonly Protocol MAIL_GET 							= new Protocol("54", "메일 받기", true);
    public static readonly Protocol MAIL_GET_ALL 						= new Protocol("55", "메일 모두 받기", true);

    public static readonly Protocol LETTER_FRIEND_LIST 					= new Protocol("56", "편지수신자 목록 조회", true);
    public static readonly Protocol LETTER_SEND 						= new Protocol("57", "편지 보내기", true);
    public static readonly Protocol LETTER_LIST 						= new Protocol("58", "편지 목록 조회", true);
    public static readonly Protocol LETTER_DELETE 						= new Protocol("59", "편지삭제", true);
    public static readonly Protocol LETTER_GIFT_GET 					= new Protocol("60", "편지첨부획득", true);
    public static readonly Protocol LETTER_READ 						= new Protocol("61", "편지 읽기", true, false);

    public static readonly Protocol TUTORIAL_FINISH 					= new Protocol("62", "튜토리얼 완료 처리", true, false);
    public static readonly Protocol ITEM_UPGRADE 						= new Protocol("63", "강화", true);

    public static readonly Protocol QUEST_START 						= new Protocol("64", "퀘스트 시작", true);
    public static readonly Protocol QUEST_END 							= new Protocol("65", "퀘스트 종료", true);
    public static readonly Protocol QUEST_REWARD 						= new Protocol("66", "퀘스트 보상", true);
    public static readonly Protocol QUEST_INFO 							= new Protocol("67", "퀘스트 정보 조회", true);
    public static readonly Protocol DAILY_QUEST_LIST 					= new Protocol("68", "일일퀘스트 리스트", true, true, false);
    public static readonly Protocol DAILY_QUEST_TO_RECEIVE 				= new Protocol("69", "일일퀘스트 의뢰받기", true);            // 일일퀘스트 받기
    public static readonly Protocol DAILY_QUEST_UPDATE 					= new Protocol("70", "일일퀘스트 갱신", true, false);           // 일일퀘스트 리셋
    public static readonly Protocol DAILY_QUEST_REWARD 					= new Protocol("71", "일일퀘스트 보상받기", true);
    public static readonly Protocol DAILY_QUEST_GIVEUP 					= new Protocol("72", "일일퀘스트 포기하기", true);

    public static readonly Protocol BUY_DIA_SHOP_GOLD 					= new Protocol("73", "다이아샵-골드구매", true);
    /// <summary>
    /// Passes isTownEnter false while its neighbour BUY_DIA_SHOP_GOLD passes true. The flag is
    /// chosen per entry, not per group, so check each new entry on its own.
    /// </summary>
    public static readonly Protocol BUY_DIA_SHOP_DIA 					= new Protocol("74", "다이아샵-다이아구매", false);

    public static readonly Protocol ACHIEVE_LIST 						= new Protocol("75", "업적 리스트", true, true, false);
    public static readonly Protocol ACHIEVE_END 						= new Protocol("76", "업적 완료", true);
    public static readonly Protocol ACHIEVE_REWARD 						= new Protocol("77", "업적 보상 받기", true);

    public static readonly Protocol PUSH_REGISTERED						= new Protocol("78", "알림 등록", false);
    public static readonly Protocol PUSH_UNREGISTERED					= new Protocol("79", "알림 해제", false);

    public static readonly Protocol QUEST_COMPLETE_REWARD 				= new Protocol("80", "모든퀘스트 완료 보상받기", true);

    public static readonly Protocol ACCOUNT_DROP						= new Protocol("81", "탈퇴하기", false);
    public static readonly Protocol KAKAO_GSTONE_BUY                    = new Protocol("82", "카카오톡 하트 구매", true); //카카오
    public static readonly Protocol KAKAO_RANK_REWARD                   = new Protocol("83", "카카오톡 랭킹정산 보상", true); //카카오
    public static readonly Protocol SKILL_INIT                          = new Protocol("84", "스킬 초기화", true);

    public static readonly Protocol BUY_EVENT_POPUP_ITEM                = new Protocol("85", " 이벤트 팝업 아이템 구매확인", true);
    public static readonly Protocol BUY_ITEM_AND_USE					= new Protocol("86", "아이템 구입 후 바로 사용", true);
    public static readonly Protocol BUY_ALL_BEAUTY						= new Protocol("87", "뷰티 아이템 전체 구입", true);
    public static readonly Protocol ITEM_OPTIONS_GRANT					= new Protocol("88", "코스튬 아이템 옵션 부여", true);

    public static readonly Protocol WORLDBOSS_INFO						= new Protocol("89", "월드보스 정보 조회", true);
    public static readonly Protocol WORLDBOSS_START						= new Protocol("90", "월드보스 도전 시작", true);
    public static readonly Protocol WORLDBOSS_END						= new Protocol("91", "월드보스 도전 종료", true);
    public static readonly Protocol WORLDBOSS_RANK						= new Protocol("92", "월드보스 랭킹 조회", true, true, false);
    public static readonly Protocol WORLDBOSS_MAIL_LIST					= new Protocol("93", "월드보스 보상함 조회", true, true, false);
    public static readonly Protocol WORLDBOSS_MAIL_GET					= new Protocol("94", "월드보스 보상함 보상 받기", true);

    public static readonly Protocol FRIEND_ACCOMPANY_LIST				= new Protocol("95", "동행 친구 목록", true, true, false);

    public static readonly Protocol WORLDBOSS_LEGEND					= new Protocol("96", "월드보스 레전드 랭킹 조회", true, true, false);
    public static readonly Protocol RECIPE_MAKE							= new Protocol("97", "레시피 만들기", true, false);
    public static readonly Protocol LEAGUE_CHAR_UPGRADE					= new Protocol("98", "리그 캐릭터 공방업", true);

    public static readonly Protocol USER_IMG_ONOFF						= new Protocol("99", "유저 프로필 사진 ONOFF", true);
    public static readonly Protocol EVENT_DUNGEON_INFO					= new Protocol("100", "이벤트 던전 정보", true);
    public static readonly Protocol EVENT_DUNGEON_CHAR_INFO				= new Protocol("101", "이벤트 던전 캐릭터 정보", true);
    public static readonly Protocol EVENT_DUNGEON_START					= new Protocol("102", "이벤트 던전 시작", true);
    public static readonly Protocol EVENT_DUNGEON_END					= new Protocol("103", "이벤트 던전 종료", true);
    public static readonly Protocol EVENT_DUNGEON_REWARD				= new Protocol("104", "이벤트 던전 보상받기", true);

    public static readonly Protocol COSTUME_ITEM_UPGRADE				= new Protocol("105", "코스튬 아이템 강화", true, false);
    public static readonly Protocol ITEM_DISMANTLE						= new Protocol("106", "아이템 분해", true, false);

    public static readonly Protocol USER_REVIEW_CASH					= new Protocol("107", "스토어 리뷰 Cash 지급", false);
    public static readonly Protocol INVEN_STORAGE_EXPAND				= new Protocol("108", "인벤토리, 창고확장", true);
    
    /// <summary>
    /// Keys are not contiguous: 109 and 111 are absent here, and further gaps follow. Every key in
    /// this list is distinct, and GetByKey lookups depend on that. Any new entry needs an unused
    /// key string.
    /// </summary>
    public static readonly Protocol REQUEST_CHANGE_SERVER				= new Protocol("110", "서버 체인지 요청", true);
    /// <summary>
    /// Room and chat entries mostly pass (true, false, false). Loading is neither shown nor closed,
    /// but IsResponse stays true.
    /// </summary>
    public static readonly Protocol REQUEST_OUT_ROOM		       		= new Protocol("112", "유저룸 퇴장 요청", true, false, false);
    public static readonly Protocol REQUEST_JOIN_ROOM		       		= new Protocol("113", "유저룸 참가 요청", true, false, false);
    public static readonly Protocol REQUEST_JOIN_ROOM_USER	       		= new Protocol("114", "룸에 유저가 들어옴", true, false, false);
    public static readonly Protocol REQUEST_MOVE_USER	       			= new Protocol("115", "이동 처리", true, false, false);
    /// <summary>
    /// Shares its description with REQUEST_TOWN_ROOM_ALLSEND. Descriptions repeat in several
    /// places, for example on keys 174 and 175, so only the key identifies an entry.
    /// </summary>
    public static readonly Protocol REQUEST_USERROOM_ALLSEND	       		= new Protocol("116", "보내온것 그대로 리턴패킷", true, false, false);
    public static readonly Protocol REQUEST_JOIN_TOWN_ROOM	       		= new Protocol("117", "유저룸 채널에 참가 요청", true, false);
    /// <summary>
    /// A fourth false also clears IsResponse. Send then passes IsResponse false for these
    /// broadcast, move, chat and ping entries.
    /// </summary>
    public static readonly Protocol REQUEST_TOWN_ROOM_ALLSEND	       	= new Protocol("118", "보내온것 그대로 리턴패킷", true, false, false, false);
   public static readonly Protocol REQUEST_TOWN_ROOM_MOVE_USER	       	= new Protocol("119", "채널 이동 처리", true, false, false, false);
    public static readonly Protocol REQUEST_JOIN_CHANNEL_CHAT	   		= new Protocol("120", "채팅 채널방에 조인 한다.", true, false, false);
    public static readonly Protocol REQUEST_CHANNEL_CHAT_MSG	       		= new Protocol("121", "채널 채팅 메세지", true, false, false, false);
    public static readonly Protocol REQUEST_CHAT_WHISPER_MSG	   		= new Protocol("123", "귓속말 메세지", true, false, false, false);
    public static readonly Protocol RESULT_CHAT_WISPER_MSG          	= new Protocol("124", "귓속말 메세지를 받음", true, false, false);
    public static readonly Protocol REQUEST_TOWN_ROOM_ENTER          	= new Protocol("126", "마을 입장", true, false, false);
    /// <summary>
    /// Shows and closes loading like the defaults, but the fourth argument sets IsResponse false.
    /// </summary>
    public static readonly Protocol REQUEST_CHANGE_TOWN_ROOM          	= new Protocol("127", "마을 변경-친구따라가기", true, true, true, false);
    public static readonly Protocol REQUEST_OUT_TOWN_ROOM          		= new Protocol("128", "채널방 퇴장", true, false, false);
    public static readonly Protocol RESULT_ENTER_TYPE          			= new Protocol("129", "채널방에 유저 위치", true, false, false);
    public static readonly Protocol RESULT_CHANGE_CHAR_EQUIP          	= new Protocol("130", "캐릭터 장비 변경됨", true, false, false);
    public static readonly Protocol REQUEST_NOTICE_DATA          		= new Protocol("131", "공지데이타", true, false, false);
    public static readonly Protocol REQUEST_PING          				= new Protocol("132", "핑퐁", true, false, false, false);
    public static readonly Protocol REQUEST_TOWN_ROOM_CHAT          	= new Protocol("133", "채널방-채팅", true, false, false, false);
    public static readonly Protocol REQUEST_CHANGE_TOWN_ROOM_WITHNAME  	= new Protocol("134", "마을 변경-마을 이름으로 가기", true, false, false);
    public static readonly Protocol REQUEST_JOIN_TOWN_ROOM_WITHNAME		= new Protocol("135", "룸 이름을 가지고 타운 참가 요청", true, false, false);
    /// <summary>
    /// The only entry that spells out true for all four flags. This gives the same result as
    /// relying on the defaults.
    /// </summary>
    public static readonly Protocol REQUEST_NORMAL_CHAR_INFO			= new Protocol("136", "채팅-캐릭터 정보", true, true, true, true);
    public static readonly Protocol REQUEST_CHAR_LEVELUP_INFO          	= new Protocol("137", "캐릭터 레벨업", true, false, false, false);
    public static readonly Protocol REQUEST_CANCEL_MATCHING_TOWN        = new Protocol("138", "마을 매칭 취소", true);
    public static readonly Protocol REQUEST_MATCH_TOWN_DAILY        	= new Protocol("139", "마을 매칭", true);
    public static readonly Protocol REQUEST_MATCH_DUNGEON_DAILY        	= new Protocol("140", "요일던전 매칭", true);
    public static readonly Protocol REQUEST_CANCEL_MATCHING        		= new Protocol("141", "요일던전 매칭 취소", true);
    public static readonly Protocol REQUEST_CREATE_DUNJEON_DAILY        = new Protocol("142", "요일던전 방 생성", true);
    public static readonly Protocol REQUEST_OUT_DUNGEON_DAILY        	= new Protocol("143", "요일던전 방 나가기", true);
    public static readonly Protocol REQUEST_DUNGEON_DAILY_FRIEND		= new Protocol("144", "요일던전에서 친구요청", true);
    public static readonly Protocol REQUEST_DUNGEONROOM_ALLSEND	       	= new Protocol("145", "던전-브로드캐스트", true, false, false, false);
    /// <summary>
    /// Like the list queries, it shows loading, leaves IsCloseLoading false and expects a response.
    /// </summary>
    public static readonly Protocol REQUEST_DUNGEON_LOAD_COMPLETE		= new Protocol("146", "유저의 던전 로딩완료", true, true, false);
    /// <summary>
    /// Passes a fifth argument, true for isUDP, as RESULT_DOTDAMAGE also does. These two are the
    /// only entries that supply it.
    /// </summary>
    public static readonly Protocol REQUEST_DUNGEONROOM_MOVE_USER		= new Protocol("147", "던전 이동 처리", true, false, false, false, true);
    public static readonly Protocol REQUEST_DUNGEON_DAILY_ACCEPT_INVITE	= new Protocol("148", "친구 초대 수락", true);
    public static readonly Protocol REQUEST_DUNGEON_DAILY_REJECT_INVITE	= new Protocol("149", "친구 초대 거절", true);
    public static readonly Protocol RESULT_DUNGEON_LOAD					= new Protocol("150", "던전 시작전 로딩", true);
    public static readonly Protocol REQUEST_JOIN_DUNGEON_DAILY          = new Protocol("151", "방 입장 요청", true);
    public static readonly Protocol RESULT_OUT_DUNGEON_USER	       		= new Protocol("152", "던전에서 사람이 나감", true, false, false, false);
    public static readonly Protocol RESULT_MONSTER_SENDDATA      		= new Protocol("153", "몬스터 토탈데이타", true, false, false);
    public static readonly Protocol RESULT_DUNGEON_REQUEST_FRIEND 		= new Protocol("154", "친구 초대 요청", true, false, false, false);
    public static readonly Protocol RESULT_DUNGEON_INVITE_REJECT	   	= new Protocol("155", "친구 초대 거절", true, false, false, false);
    public static readonly Protocol RESULT_JOIN_DUNGEONROOM        		= new Protocol("156", "던전 입장", true);
    public static readonly Protocol REQUEST_CHANGE_DUNGEONROOM	       	= new Protocol("157", "서버 변경 요청-던전방 친구초대", true);
    public static readonly Protocol REQUEST_DUNGEON_DAILY_FRIEND_CANCEL	= new Protocol("158", "요일던전에서 친구요청 취소", true);
    public static readonly Protocol REQUEST_DUNGEONROOM_ATTACK	       	= new Protocol("160", "어택 프로세스", true, false, false, false);
    public static readonly Protocol REQUEST_DUNGEONROOM_MONSTERSKILL	= new Protocol("161", "몬스터스킬 공격", true, false, false, false);
    public static readonly Protocol REQUEST_DUNGEON_LIST   				= new Protocol("162", "던전 리스트", true);
    public static readonly Protocol RESULT_DUNGEONROOM_CHANGESTAGE   	= new Protocol("165", "던전 스테이지바뀜", true, false, false, false);
    public static readonly Protocol RESULT_DUNGEONROOM_ENDSTAGE   		= new Protocol("166", "던전 끝", true, false, false, false);
    public static readonly Protocol RESULT_DOTDAMAGE		   			= new Protocol("167", "도트데미지", true, false, false, false, true);
    public static readonly Protocol RESULT_NETDUNGEON_ACTIVE		   	= new Protocol("168", "액티브던젼", true);
    public static readonly Protocol RESULT_USER_PLUSHPMP		       	= new Protocol("169", "유저 HPMP 변화", true, false, false, false);
    public static readonly Protocol RESULT_USER_FEATHERS	       		= new Protocol("170", "유저 부활", true, false, false, false);
    public static readonly Protocol RESULT_HPMP_REGEN	       			= new Protocol("171", "HPMP리젠", true, false, false, false);
    public static readonly Protocol RESULT_CHAR_LEVELUP_INFO	   		= new Protocol("172", "캐릭터 레벨업", true, false, false, false);
    public static readonly Protocol RESULT_SKILL_WAITTIME	       		= new Protocol("173", "스킬을 쓸수 없는 타임", true, false, false, false);
    /// <summary>
    /// Shares its description with REQUEST_DUNGEON_REWARD below. Only the keys 174 and 175 tell
    /// them apart.
    /// </summary>
    public static readonly Protocol REQUEST_DUNGEON_END        			= new Protocol("174", "멀티던전 보상", true);
    public static readonly Protocol REQUEST_DUNGEON_REWARD        		= new Protocol("175", "멀티던전 보상", true);
    public static readonly Protocol REQUEST_DUNGEONROOM_ALLSEND_AI    	= new Protocol("176", "던전-브로드캐스트AI", true, false, false, false);
    public static readonly Protocol REQUEST_DUNGEON_RANKING        		= new Protocol("177", "멀티던전 랭킹조회", true);
    public static readonly Protocol RESULT_CHANAGE_AGRO	       			= new Protocol("178", "AI계산 변경", true, false, false);

    public static readonly Protocol RECIPE_UPGRADE	       				= new Protocol("180", "레시피-장비업그레이드", true);
    public static readonly Protocol RECIPE_COSTUME	       				= new Protocol("181", "레시피-코스튬합성", true);
    public static readonly Protocol COSTUME_CHANGE_SHAPE	       		= new Protocol("182", "코스튬 외형 변경", true);
    
    public static readonly Protocol REQUEST_INVITEROOM_BYCHATTING	    = new Protocol("183", "네트웍던젼초대-채팅방", true, false, false);   
    public static readonly Protocol REQUEST_MATCH_DUNGEON_MISSION		= new Protocol("184", "네트웍 던전 매칭 - mission", true, false, false);
    public static readonly Protocol REQUEST_MATCH_PVPTAG            	= new Protocol("187", "매칭 PVP TAG", true);
    public static readonly Protocol REQUEST_PVP_RANKING            		= new Protocol("188", "PVP랭킹 요청", true);
    public static readonly Protocol REQUEST_CHOICE_RANDOMITEM           = new Protocol("189", "PVP 랜덤 아이템", true);
    public static readonly Protocol PET_SLOT_CHANGE         			= new Protocol("190", "펫 슬롯 변경", true);
    public static readonly Protocol PET_CURRENT_REPLACE					= new Protocol("191", "현재 펫 변경", true, false, false);
    public static readonly Protocol PET_BUY								= new Protocol("192", "펫 구매", true);
    public static readonly Protocol PET_SELL							= new Protocol("193", "펫 판매", true);
    public static readonly Protocol PET_BOOK_LIST						= new Protocol("194", "유저펫도감목록", true, false, false);
    public static readonly Protocol PET_BOOK_REWARD						= new Protocol("195", "펫도감보상획득", true);
    public static readonly Protocol PET_UPGRADE							= new Protocol("196", "펫강화", true, false, false);
    public static readonly Protocol PET_COMPOSE							= new Protocol("197", "펫합성", true, false, false);
    public static readonly Protocol PET_SKILL_CHANGE					= new Protocol("198", "펫스킬변경", true, false, false);
    public static readonly Protocol RESULT_DUNGEON_MATCH_PVP			= new Protocol("199", "PvP매칭 완료", true);
	public static readonly Protocol RESULT_DUNGEON_LOAD_PVP				= new Protocol("200", "pvp 시작전 로딩", true);
	public static readonly Protocol REQUEST_DUNGEON_LOAD_COMPLETE_PVP	= new Protocol("201", "유저의 pvp던전 로딩완료", true);
	public static readonly Protocol REQUEST_DUNGEONROOM_END_PVP			= new Protocol("202", "pvp던전 종료", true);
	public static readonly Protocol REQUEST_CONSUME_CASHITEM_PVP		= new Protocol("203", "캐쉬 아이템 사용", true);
	public static readonly Protocol REQUEST_CHANGE_PVPTAG_CHAR			= new Protocol("204", "체인지 tag 캐릭터", true, false, false);
	public static readonly Protocol REQUEST_CHECK_LEFTTIME				= new Protocol("205", "남은 시간 체크.", true, false, false, false);
	public static readonly Protocol REQUEST_CHANGE_PET_PVP				= new Protocol("206", "PVP시 체인지 펫", true, false, false);
	public static readonly Protocol REQUEST_FRIEND_CHARINFO_PVP			= new Protocol("207", "PVP시 친구 캐릭터 정보", true);
	public static readonly Protocol REQUEST_OPEN_INFO_PVP				= new Protocol("208", "PVP 오픈 시간 정보.", true);
	public static readonly Protocol RESULT_DUNGEON_MATCH_PVP_FAIL		= new Protocol("209", "매칭 실패..", true, false, false);
	public static readonly Protocol PET_GROWTH							= new Protocol("210", "펫성장", true, false, false);
	public static readonly Protocol PET_SKILL_HEALHP					= new Protocol("211", "펫스킬-HEAL HP", true, false, false);
	public static readonly Protocol PET_SKILL_HEALMP					= new Protocol("212", "펫스킬-HEAL MP", true, false, false);
	public static readonly Protocol REQUEST_PVP_REWARD					= new Protocol("213", "PVP 보상 받기", true);

    public static readonly Protocol GUILD_CREATE				= new Protocol("230", "길드창설", true);
    public static readonly Protocol GUILD_LIST					= new Protocol("231", "길드 목록", true);
    public static readonly Protocol GUILD_SEARCH				= new Protocol("232", "길드 검색", true);
    public static readonly Protocol GUILD_MY					= new Protocol("233", "내길드 정보", true);
    public static readonly Protocol GUILD_CHANGE_INTRO			= new Protocol("234", "길드 소개글 변경", true);
    public static readonly Protocol GUILD_JOIN_REQUEST			= new Protocol("235", "길드 가입 신청", true);
    public static readonly Protocol GUILD_REQUEST_LIST			= new Protocol("236", "길드 가입 신청 목록", true);
    public static readonly Protocol GUILD_REQUEST_PROC			= new Protocol("237", "길드 가입 신청 처리", true);
    public static readonly Protocol GUILD_MEMBER_KICK			= new Protocol("238", "길드 강제 탈퇴", true);
    public static readonly Protocol GUILD_OUT					= new Protocol("239", "길드 자진 탈퇴", true);
    public static readonly Protocol GUILD_LEVELUP				= new Protocol("240", "길드 레벨업", true);
    public static readonly Protocol GUILD_CHAT_MSG				= new Protocol("241", "길드 채팅", true, false, false, false);
    public static readonly Protocol GUILD_BOARD_LIST			= new Protocol("242", "길드게시판 조회", true);
    public static readonly Protocol GUILD_BOARD_WRITE			= new Protocol("243", "길드게시판 작성", true);
    public static readonly Protocol GUILD_BOARD_DELETE			= new Protocol("244", "길드게시판 삭제", true);
    public static readonly Protocol GUILD_GRANT_PART_MASTER		= new Protocol("245", "길드 관리자 임명", true);
    public static readonly Protocol GUILD_MASTER_CHANGE			= new Protocol("246", "길드 마스터 위임", true);
    public static readonly Protocol GUILD_STATUS_CHANGE			= new Protocol("247", "길드 정보 갱신됨", true);
    public static readonly Protocol GUILD_SKILL_LIST			= new Protocol("248", "길드 스킬 리스트", true);
    public static readonly Protocol GUILD_SKILL_LEVELUP			= new Protocol("249", "길드 스킬 레벨업", true);
    
    /// <summary>
    /// Unlike the guild and tower entries around them, the tower info and stage queries pass
    /// isTownEnter false and turn off both loading flags, while IsResponse stays true.
    /// </summary>
    public static readonly Protocol TRIALTOWER_INFO				= new Protocol("250", "시련의탑 정보", false, false, false);
    public static readonly Protocol TRIALTOWER_STAGE			= new Protocol("251", "시련의탑 층정보", false, false, false);
    public static readonly Protocol TRIALTOWER_START			= new Protocol("252", "시련의탑 시작", true);
    public static readonly Protocol TRIALTOWER_PROGRESS			= new Protocol("253", "시련의탑 진행중", true);
    public static readonly Protocol TRIALTOWER_END				= new Protocol("254", "시련의탑 종료", true);
    
    public static readonly Protocol CREATE_CHARACTER_JUMP		= new Protocol("255", "이벤트 캐릭터 생성", false);

    public static readonly Protocol MISSION_NEWTWORK_CHOICEFORK			= new Protocol("260", "네트웍-미션에서 갈림길 선택", true, false, false);
    public static readonly Protocol MISSION_NEWTWORK_NEXT_ZONE			= new Protocol("261", "네트웍-미션에서 존 이동", true);
    public static readonly Protocol MISSION_NEWTWORK_NEXT_ZONE_READY	= new Protocol("262", "네트웍-미션에서 존 이동 레디패킷", true);
    public static readonly Protocol MISSION_NEWTWORK_END				= new Protocol("264", "미션 던전 종료", true);

    public static readonly Protocol MISSION_NEWTWORK_ATTACKTRAP			= new Protocol("265", "어택 트랩", true, false, false, false);
    
    public static readonly Protocol REQUEST_DUNGEONROOM_CAST_MONSTERSKILL	= new Protocol("266", "몬스터스킬 캐스팅", true, false, false, false);
    public static readonly Protocol MISSION_NEWTWORK_DAMAGETRAP 			= new Protocol("267", "데미지 트랩", true, false, false, false);
    /// <summary>
    /// The only entry with all four flags false: isTownEnter false, no loading shown or closed, and
    /// IsResponse false.
    /// </summary>
    public static readonly Protocol RESULT_USER_DAILY_JOIN_CALC				= new Protocol("268", "유저 접속 일일 정산", false, false, false, false);
    #endregion // Static Values.

    
    /// <summary>
    /// Returns the collection held by the enhanced-enum base. Because it is a ReadOnlyCollection,
    /// callers can enumerate the protocols but cannot add or remove any through it.
    /// </summary>
    public static System.Collections.ObjectModel.ReadOnlyCollection<Protocol> GetValues()
    {
        return EnhancedEnum.EnumBaseType<Protocol, string, string>.GetBaseValues();
    }
    /// <summary>
    /// Looks up an instance through the base by its key string. For example, "132" is the key
    /// REQUEST_PING was built with. The result for an unknown key is decided by the base lookup.
    /// </summary>
    public static Protocol GetByKey(string key)
    {
        return EnhancedEnum.EnumBaseType<Protocol, string, string>.GetBaseByKey(key);
    }


    /// <summary>
    /// Overload for requests without parameters. It creates a fresh empty SFSObject on each call,
    /// so sends never share a payload object.
    /// </summary>
    public void Send(OnSFSEvent handler)
    {
        Send(handler, SFSObject.NewInstance());
    }

    /// <summary>
    /// Main send path. For logged protocols, data must not be null, because GetDump is called on it
    /// before anything reaches NetworkManager.
    /// </summary>
    public void Send(OnSFSEvent handler, SFSObject data)
    {
        // Skips the client-to-server log for six protocols: town and dungeon movement, the
        // user-room and town-room broadcasts, channel chat and guild chat. Every other protocol
        // logs itself and a dump of the payload first.
        if (this != REQUEST_TOWN_ROOM_MOVE_USER && this != REQUEST_USERROOM_ALLSEND  && this != REQUEST_TOWN_ROOM_ALLSEND && this != REQUEST_DUNGEONROOM_MOVE_USER && this != REQUEST_CHANNEL_CHAT_MSG && this != GUILD_CHAT_MSG)
			Constants.Log("<color=yellow>클라 => 서버 : ", this, "</color>", data.GetDump(true) );

        // Only Key travels with the request; the description is not passed on. A fixed false sits
        // between data and the flags, which follow in the order IsTownEnter, isShowLoading,
        // IsResponse, IsUDP. Keep that order matched to NetworkManager.Send's parameters.
        NetworkManager.Instance.Send(Key, handler, data, false, IsTownEnter, isShowLoading, IsResponse, IsUDP);
    }
}
