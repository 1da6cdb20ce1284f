/*
 * Identifies a group by an optional string id and an index. Both constructors set the index, so
 * only the id can be missing, and HasId tells whether it is there. The Id and IndexId getters
 * report a missing value through ExceptionManager instead of returning null, so callers check
 * HasId or HasIndexId first, as GroupDataAccessor does.
 */
using Cysavan.Net.Data;

using Cysavan.Net.Exceptions;

namespace Cysavan.Net.Internal {
        internal sealed class GroupInfo {
                
                private readonly string id;
                private readonly int? indexId;

                public GroupInfo(string id, int indexId) {
                        this.id = id;
                        this.indexId = indexId;
                }
                
                public GroupInfo(int indexId) {
                        this.indexId = indexId;
                }
                
                public string Id {
                        get {
                                // A GroupInfo built from an index alone has no id and lands here.
                                if (id == null) {
                                        ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportId);
                                }
                                return id;
                        }
                }
                
                public int IndexId {
                        get {
                                if (indexId == null) {
                                        ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportIndexId);
                                }
                                return indexId.Value;
                        }
                }
                
                public bool HasId {
                        get {
                                return id != null;
                        }
                }
                
                public bool HasIndexId {
                        get {
                                return indexId != null;
                        }
                }
        }
}
