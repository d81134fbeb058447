/*
 * Declares the request payloads for notes and comments, plus extension methods that copy NoteData
 * or CommentData fields into them. Each converter returns null for null input, and any field it
 * does not copy keeps its default of 0 or null.
 */
using UnityEngine;
using Common;
using Data;
using LitJson;


namespace Note
{
	public class NotePostData
	{
		public uint note_id;										// つぶやきid
		public uint note_type;										// つぶやき種別
		public string note_description;								// メッセージ内容
		public uint category_id;									// 村ID
		public uint access_type;									// アクセス制限
		public uint comment_flag;									// コメント可不可フラグ
		public string counterpart_user_name;           				// 相手名（直撃つぶやき）
	}

	public class CommentPostData
	{
		public uint note_type;										// つぶやき種別
		public uint note_id;										// つぶやきid
		public uint comment_id;										// 対象コメントのid
		public uint parent_comment_id;								// 返信コメントのid
		public string comment;										// コメント内容
	}
	
    public static class ConvertNoteData
	{
        public static NotePostData ToPost(this NoteData data)
        {
            if (data == null)
            {
                return null;
            }
            NotePostData post = new NotePostData();

			post.note_id = data.note_id;
			post.note_type = data.note_type;
			post.note_description = data.note_description;
			post.category_id = data.category_id;
			post.access_type = data.access_type;
			post.comment_flag = data.comment_flag;
			// Without counterpart user data the name stays null.
			if (data.counterpart_user_data != null) {
				post.counterpart_user_name = data.counterpart_user_data.name;
			}
            return post;
        }
		
        /// <summary>
        /// note_type is not copied, so it stays 0 for posts built here.
        /// </summary>
        public static CommentPostData ToPost(this CommentData data)
        {
			if (data == null)
			{
				return null;
			}
			CommentPostData post = new CommentPostData();
			
			post.note_id = data.note_id;
			post.comment_id = data.comment_id;
			post.parent_comment_id = data.parent_comment_id;
			post.comment = data.comment;
			
			return post;
		}

		/// <summary>
		/// Uses the note's latest comment as the target comment; parent_comment_id stays 0.
		/// </summary>
		public static CommentPostData FromLatestCommentToPost(this NoteData data)
		{
			if (data == null)
			{
				return null;
			}
			CommentPostData post = new CommentPostData();
			
			post.note_type = data.note_type;
			post.note_id = data.note_id;
			post.comment_id = data.latest_comment_id;
			post.comment = data.latest_comment;
						
			return post;
		}

		/// <summary>
		/// Carries only the note's type and id; comment_id stays 0 and comment stays null.
		/// </summary>
		public static CommentPostData FromBirthdayDataToPost(this NoteData data)
		{
			if (data == null)
			{
				return null;
			}
			CommentPostData post = new CommentPostData();

			post.note_type = data.note_type;
			post.note_id = data.note_id;
			
			return post;
		}
	}

}
