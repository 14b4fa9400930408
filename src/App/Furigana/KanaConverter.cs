/*
 * Converts each hiragana character in a string to the katakana at the same index of two parallel
 * tables and copies any other character unchanged, so "かな" becomes "カナ".
 */
using System;
namespace App.Furigana {
	static class KanaConverter {
		static char[] hiragana;
		static char[] katakana;
		static KanaConverter() {
			string hiraganaChars="あいうえおかきくけこさしすせそたちつてとなにぬねのはひふへほまみむめもやゆよらりるれろわをんがぎぐげござじずぜぞだぢづでどばびぶべぼぱぴぷぺぽゃゅょっぁぃぅぇぉ";
			string katakanaChars="アイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワヲンガギグゲゴザジズゼゾダヂヅデドバビブベボパピプペポャュョッァィゥェォ";
			// The tables are filled in searchOrder's order, which is the order FindIndex scans
			// them. Every character here must occur in hiraganaChars, or IndexOf gives -1 and the
			// indexing throws.
			string searchOrder="んいうるらすくどりしのとあっじゅろきかれふぐおたぃごょむがまてばぶこさゃでせえだちなめみはにけぷぇつびぱもそざぁずねぼわほひやげぺべぴぽぎぉへよぞゆぜぅぬづをぢ";
			KanaConverter.hiragana=new char[hiraganaChars.Length];
			KanaConverter.katakana=new char[hiraganaChars.Length];
			for(int index=0; index<searchOrder.Length; index++) {
				char ch=searchOrder[index];
				int position=hiraganaChars.IndexOf(ch);
				KanaConverter.hiragana[index]=hiraganaChars[position];
				KanaConverter.katakana[index]=katakanaChars[position];
			}
		}
		public static string ConvertKana(string text) {
			char[] result=new char[text.Length];
			for(int index=0; index<text.Length; index++) {
				// This is a linear search per character; -1 means the character is not in the
				// table.
				int found=Array.FindIndex<char>(KanaConverter.hiragana, new Predicate<char>(new CharMatcher(text[index]).Matches));
				if(found==-1)
					result[index]=text[index];
				else
					result[index]=KanaConverter.katakana[found];

			}
			return new string(result);
		}
		private sealed class CharMatcher {
			public char Target;
			public CharMatcher(char target) {
				this.Target=target;
			}
			public bool Matches(char ch) {
				return ch==this.Target;
			}
		}
	}
}
