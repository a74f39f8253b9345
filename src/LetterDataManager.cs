using System;using System.Collections;using UnityEngine;public class LetterDataManager:MonoBehaviour{private void SecondLetterOpen(){LetterUIManager.Instance.m_LetterWindow.UpdateData();}}
