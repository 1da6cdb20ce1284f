/*
 * Identifies a group by a string id, a numeric index, or both. The getters throw a not-supported
 * exception through ExceptionManager when the requested form is absent, so callers test HasId or
 * HasIndexId first.
 */
using Cysavan.Wpf.Exceptions;

namespace Cysavan.Wpf.Internal
{
	internal sealed class GroupInfo
	{
		private readonly string _id;
		private readonly int? _indexId; 
		
		public GroupInfo(string id, int indexId)
		{
			_id = id;
			_indexId = indexId;
		}

		public GroupInfo(int indexId)
		{
			_indexId = indexId;
		}

		public string Id 
		{
			get
			{
				if (_id == null)
				{
					ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportId);
				}

				return _id;
			}
		}

		public int IndexId
		{
			get
			{
				if (!_indexId.HasValue)
				{
					ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportIndexId);
				}

				return _indexId.Value;
			}
		}

		public bool HasId
		{
			get { return _id != null; }
		}

		public bool HasIndexId
		{
			// Both constructors set the index, so this is true for every instance built by them.
			get { return _indexId.HasValue; }
		}
	}
}
