namespace NewUIControls {
	
    /// <summary>
    /// Describes kind of operation with expanding node.
    /// </summary>
    public enum ENodeOperationType : int {
        /// <summary>
        /// Normal is 0, so an unset value means no expand or collapse operation.
        /// </summary>
        Normal = 0,
        Expanding,
        Collapsing,
    }

}
