using UnityEngine;
using System.Collections.Generic;

namespace Stage {
	// 몬스터 스킬 정보
	public class MonsterSkillData {
		/// <summary>
		/// Runtime monster skill record built from MonsterSkillDataHelper; the byte flags there
		/// become the bools here.
		/// </summary>
		public string SkillId;							//Skill ID 고유값
		public string SkillName;						//Skill명 단어표
		public int SkillDamage;							//기본 스킬 데미지
		public List<float> Power;						//스킬 구성 항목 리스트
		public string SkillEffectName;					//공격 이펙트 명
		public string SkillIdleName;					//공격 외 상태에서 발동하는 스킬 이펙트 명
		public string SkillIdleEffectName;				//공격 외 상태에서 발동하는 스킬 효과 명
		public float IdleDuration;						//공격 외 스킬 발동 후 시간
		public float SkillDuration;						//스킬 지속 시간
		public float MinAreaDistance;					//스킬 활성 내부의 시작 거리
		public float MaxAreaDistance;					//스킬 활성 외부의 끝 거리
		/// <summary>
		/// Chance that a status effect flagged below triggers on hit.
		/// </summary>
		public float StateRate;							//스킬 상태 이상 발동 확률
		public bool DownAttack;							//다운공격여부
		public bool Burn;								//화염
		/// <summary>
		/// Spelled Fronzen, unlike the helper's frozen field; references must use this name.
		/// </summary>
		public bool Fronzen;							//냉기
		public bool Slow;								//슬로우
		public bool Stun;								//스턴
		public bool Down;								//경직
		public bool EffectExit;							//이펙트 퇴장루틴
		public float EffectExitTime;					//퇴장루틴 활성 시간
		public float MoveDuration;						//지속적 이동 지속시간
		public float MoveSpeed;							//지속적 이동 거리
		public float MoveDelay;							//지속적 이동 지연시간
	}
}
