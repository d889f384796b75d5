using System.Collections.Generic;

namespace Valvobex.Cronos.ImageProcessing
{
	//! \brief A class of a Member.
	//!
	//! This class will hold an id, registration info and an image.
	public class Member
	{
		private int _id;
		private Transformation _regInfo;
		private ImageData _imageData;

		/// <summary>
		/// The registration info is stored by reference, not copied.
		/// </summary>
		public Member(int id, Transformation regInfo)
		{
			_id = id;
			_regInfo = regInfo;
			_imageData = null;
		}

		public Member(int id)
		{
			_id = id;
			_regInfo = null;
			_imageData = null;
		}

		/// <summary>
		/// Id defaults to zero here, which can collide with a member created with id zero.
		/// </summary>
		public Member()
		{
			_regInfo = null;
			_imageData = null;
		}

		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		public Transformation RegInfo
		{
			get { return _regInfo; }
			set { _regInfo = value; }
		}

		public ImageData ImageData
		{
			get { return _imageData; }
			set { _imageData = value; }
		}
	}

	//! \brief A class of a Group.
	//!
	//! A group is a set of images (members), keyed by id.
	public class Group
	{
		/// <summary>
		/// Members are keyed by id, so adding a second member with an existing id through Add
		/// throws.
		/// </summary>
		private Dictionary<int, Member> members = new Dictionary<int, Member>();

		public Group()
		{
		}

		public Dictionary<int, Member> Members
		{
			get { return members; }
		}
	}
}
