/*
 * Loads lip-sync timing data. Prepare walks one folder per language, parses every .ltf file with
 * ParseLtf into phoneme arrays, and groups the per-language sequences of the same file into one
 * Phrase. The resulting Phrases array is serializable. ConfigureDictionary rebuilds the private
 * lookup from that array, and GetPhonemes answers by phrase code and language through the lookup,
 * so Prepare or ConfigureDictionary must run before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

using UnityEngine;

[Serializable]
public class LipSyncData
{
	[Serializable]
	public class Phrase
	{
		[Serializable]
		public class PhonemeSequence
		{
			public string language;
			public MAUPhoneme[] sequence;

			public PhonemeSequence() {}
			public PhonemeSequence(string l, MAUPhoneme[] seq) 
			{
				language = l;
				sequence = seq;
			}
		}

		public string code;
		public PhonemeSequence[] sequencesPerLanguage;

		public Phrase() { }

		/// <summary>
		/// Rebuilds the array with one more entry on each call. An existing entry for the same
		/// language is not replaced, and GetPhonemes returns the first match, so a repeated
		/// language keeps its earlier sequence.
		/// </summary>
		public void AddSequence(string language, MAUPhoneme[] seq)
		{
			List<PhonemeSequence> list = new List<PhonemeSequence>();
			if(sequencesPerLanguage != null) list.AddRange(sequencesPerLanguage);
			list.Add(new PhonemeSequence(language, seq));

			sequencesPerLanguage = list.ToArray();
		}

		public MAUPhoneme[] GetPhonemes(string language)
		{
			// Linear search with ordinal string equality. It needs at least one earlier
			// AddSequence call, since sequencesPerLanguage starts null. It logs and returns null
			// when the language is missing.
			for (int i = 0; i < sequencesPerLanguage.Length; ++i)
			{
				if(sequencesPerLanguage[i].language == language)
				{
					return sequencesPerLanguage[i].sequence;
				}
			}
			Debug.LogError("[MAULipSync] LipSyncData no contiene la secuencia de bocas en el idioma '" + language + "' para la frase '" + code + "'");
			return null;
		}
	}

	public Phrase[] Phrases = null;

	/// <summary>
	/// Null until Prepare or ConfigureDictionary builds it; GetPhonemes dereferences it directly.
	/// </summary>
	Dictionary<string, Phrase> PhrasesDictionary = null;

	public LipSyncData() { }

	public void Prepare()
	{
		PhrasesDictionary = new Dictionary<string, Phrase>();

		string language;
		// Language folders sit two levels above the data path, and each subfolder name becomes the
		// language string, e.g. a folder named 'es' yields language 'es'.
		DirectoryInfo dir = new DirectoryInfo(Application.dataPath + "/../../LipSyncData");
		
		DirectoryInfo[] languages = dir.GetDirectories();
		Debug.Log("[MAULipSync] Encontrados " + languages.Length + " idiomas.");
		//recorremos lenguajes
		foreach (DirectoryInfo dlang in languages)
		{
			language = dlang.Name; // obtenemos lenguaje e importamos frases dentro de la carpeta
			FileInfo[] phrases = dlang.GetFiles("*.ltf");

			//recorremos frases de dicho lenguaje
			foreach (FileInfo f in phrases) 
			{
				// Keyed by the file name with extension, so 'intro.ltf' in two language folders
				// merges into one Phrase with two sequences, while p.code holds 'intro'.
				if(!PhrasesDictionary.ContainsKey(f.Name))
				{
					Phrase p = new Phrase();
					p.code = Path.GetFileNameWithoutExtension(f.Name);

					p.AddSequence(language, ParseLtf(f.FullName));
					PhrasesDictionary.Add (f.Name, p);
				}
				else
				{
					PhrasesDictionary[f.Name].AddSequence(language, ParseLtf(f.FullName));
				}
			}
			Debug.Log("[MAULipSync] Lenguaje: " + language + " (" + phrases.Length + " ficheros procesados).");
		}

		// With no files found, Phrases keeps its previous value and only an error is logged.
		if(PhrasesDictionary.Count > 0)
		{
			Phrases = new Phrase[PhrasesDictionary.Count];
			PhrasesDictionary.Values.CopyTo(Phrases, 0);
		}
		else
		{
			Debug.LogError("[MAULipSync] No se ha encontrado ninguna frase.");
		}
	}

	/// <summary>
	/// Expects a '// Num. Phonemes' header followed by the count, then '// Phoneme Timing List',
	/// one line that is skipped, and exactly count lines of 'number start end' separated by single
	/// spaces.
	/// </summary>
	public MAUPhoneme[] ParseLtf(string phrasePath)
	{
		int numPhonemes = 0;

		List<MAUPhoneme> phonemes = new List<MAUPhoneme>();

		MAUPhoneme phoneme = null;

		using (StreamReader sr = File.OpenText(phrasePath)) 
		{
			do
			{
				string s = sr.ReadLine();

				// The count must appear before the timing list; otherwise numPhonemes is still 0
				// and the list is read as empty.
				if(s == "// Num. Phonemes")
				{
					s = sr.ReadLine();
					numPhonemes = int.Parse (s);
				}
				else if(s == "// Phoneme Timing List")
				{
					s = sr.ReadLine();
					for (int i = 0; i < numPhonemes; ++i)
					{
						s = sr.ReadLine();
						// Example: '12 0.35 0.50' becomes phoneme 12 from 0.35 s to 0.50 s. The
						// floats use the invariant culture, so a dot decimal separator parses
						// under any locale.
						string[] values = s.Split(' ');

						phoneme = new MAUPhoneme(
							byte.Parse (values[0]), 
							float.Parse(values[1], CultureInfo.InvariantCulture), 
							float.Parse(values[2], CultureInfo.InvariantCulture));
						phonemes.Add(phoneme);
					}
				}
				
			} 
			while( !sr.EndOfStream );

			//es necesario añadir un fonema final para que termine con la boca cerrada,
			//usando endSeconds como inicio y fin para evitar un parpadeo indeseado
			if(phoneme != null && phoneme.phonemeNumber != 40)
				phonemes.Add (new MAUPhoneme((byte)40, phoneme.endSeconds, phoneme.endSeconds));
		}

		return phonemes.ToArray();
	}

	/// <summary>
	/// Rebuilds the lookup from Phrases, keyed by phrase code, for when Phrases was filled without
	/// Prepare. For duplicate codes the first phrase is kept and later ones are only logged.
	/// </summary>
	public void ConfigureDictionary()
	{
		if (Phrases != null) {
			PhrasesDictionary = new Dictionary<string, Phrase> ();
			foreach (Phrase p in Phrases) {
				if (PhrasesDictionary.ContainsKey (p.code)) {
					Debug.Log ("[MAULipSync] Se han encontrado dos frases con el mismo código: " + p.code);
				} else {
					PhrasesDictionary.Add (p.code, p);
				}
			}
		} else {
			Debug.LogError ("[MAULipSync] LipSyncData no contiene ninguna frase.");
		}
	}

	/// <summary>
	/// Logs and returns null for an unknown code or a missing language, so callers must handle
	/// null.
	/// </summary>
	public MAUPhoneme[] GetPhonemes(string code, string language)
	{
		if(PhrasesDictionary.ContainsKey(code))
		{
			return PhrasesDictionary[code].GetPhonemes(language);
		}
		else
		{
			Debug.LogError("[MAULipSync] LipSyncData no contiene la secuencia de bocas para la frase '" + code + "'");
			return null;
		}
	}

}
