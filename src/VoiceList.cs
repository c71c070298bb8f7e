/*
 * Maps names to audio clips from two arrays paired by index and hands out clips by name, by index
 * or at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class VoiceList : MonoBehaviour {
	public string[] m_Keys;
	public AudioClip[] m_Values;
	Dictionary< string,AudioClip > m_Data = new Dictionary< string, AudioClip >();

	void Awake() {
		// Keys without a matching value are skipped; a duplicate key makes Dictionary.Add throw
		// and ends Awake early.
		for(int i=0;i<m_Keys.Length;i++) {
			if(m_Values.Length>i) {
				m_Data.Add( m_Keys[i], m_Values[i] );
			}
		}
	}

	public AudioClip GetClip( string key ) {
		return m_Data.ContainsKey( key ) ? m_Data[ key ] : null;
	}

	public AudioClip GetClip( int key = 0 ) {
		return m_Values.Length>key ? m_Values[key] : null;
	}

	public AudioClip GetRandClip() {
		// The int Range excludes its maximum, so the index is always in bounds; with no clips,
		// GetClip(0) returns null.
		int key = Random.Range( 0, m_Values.Length );
		return GetClip( key );
	}
}
